/*
 * Builds a row of colour swatches from colors and lets the player pick one with the number keys
 * or, while colorChangeKey is held, with the scroll wheel. Picking a colour pushes it to the
 * PaintCursor and SprayCan found in the scene and plays a sound. The swatches are shown only while
 * the key is held. Scrolling just moves the highlighted index, and the choice is applied on the
 * first frame after the key is released.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSelection : MonoBehaviour {
    public AudioSource selectionSoundSource;
	public Color[] colors;
	Image[] colorSwatches;
	int indexSelected;
	[Header("Color swatch")]
	public GameObject colorSwatchPrefab;

    public bool activated {get; private set;}
    bool colorChanged; //used to time color selection sound
    public int activeSwatchSize = 64;
    public int inactiveSwatchSize = 50;
	
	void Start () {
		colorSwatches = new Image[colors.Length];  //initializes color swatch array
        // Integer division: with 5 colours and size 50 the offset is 100, placing swatches at x =
        // -100, -50, 0, 50 and 100.
        float xCenteringOffset = (colors.Length/2) * inactiveSwatchSize;
        // Overwrites any AudioSource assigned in the inspector with the one on this object.
        selectionSoundSource = GetComponent<AudioSource>();
		for(int n = 0; n < colors.Length; n++){
			GameObject obj = GameObject.Instantiate(colorSwatchPrefab, Vector3.zero, Quaternion.identity, transform);
			obj.transform.localPosition = new Vector2(inactiveSwatchSize * n - xCenteringOffset, 0);
			colorSwatches[n] = obj.GetComponent<Image>();
			colorSwatches[n].color = colors[n];
		}
		// Starts on the first colour with the swatches hidden until the key is held.
		SelectColor(0);
        ToggleShown(false);
	}

	void SelectColor(int indexOfSwatch){
        // Out-of-range indexes are ignored, e.g. pressing 9 when there are only 5 colours.
        if(indexOfSwatch < 0 || indexOfSwatch > colorSwatches.Length - 1){
            return;
        }
		Color color = colorSwatches[indexOfSwatch].color;
        PaintCursor curs = FindObjectOfType<PaintCursor>();
        if(curs){
            curs.SetBrushColor(color);
        }
        else{
            Debug.Log("Could not find paint cursor to set color." , this);
        }
        SprayCan can = FindObjectOfType<SprayCan>();
        
        if(can){
            // The swatch index doubles as the can's label index.
            can.SetSprayPaintEffectColor(color, indexOfSwatch);
        }
        else{
            Debug.Log("Could not find spray can to set color.", this);
        }

        if(selectionSoundSource){
            selectionSoundSource.Play();
        }
	}

    void ToggleShown (bool shown){
        for(int n = 0; n < colorSwatches.Length; n ++){
            colorSwatches[n].GetComponent<Image>().enabled = shown;
        }
    }

    void SetActiveSwatch(int indexOfSwatch){
        for(int n = 0; n < colorSwatches.Length; n ++){
            // Width stays at the inactive size and only the selected swatch's height grows, giving
            // 50×64 against 50×50 with the defaults.
            colorSwatches[n].rectTransform.sizeDelta = new Vector2(inactiveSwatchSize , ( n == indexOfSwatch ? activeSwatchSize : inactiveSwatchSize));
        }
    }

    void UpdateSelectionWithNumbers(){
        // Key 1 maps to index 0 through key 9 to index 8, and key 0 maps to index 9.
        KeyCode[] possibleNumberKeys = {KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7,
                                        KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0
        };
        for(int i = 0; i < possibleNumberKeys.Length; i++){
            if(Input.GetKeyDown(possibleNumberKeys[i])){
                SelectColor(i);
            }
        }
    }
	
	void Update () {
        UpdateSelectionWithNumbers();
        // Swatches show and the scroll wheel is read only on frames where the key is held.
        activated = Input.GetKey(PlayerControls.colorChangeKey);
		if(activated){
			float scroll = Input.GetAxis("Mouse ScrollWheel");
			if(scroll < 0){
				//subtract one to index
				indexSelected--;
                colorChanged = true;
				// Wraps around: scrolling down at index 0 with 5 swatches goes to 4.
				if(indexSelected < 0){
					indexSelected = colorSwatches.Length - 1;
				}
			}
			else if (scroll > 0){
				//add one to index
				indexSelected ++;
                colorChanged = true;
				if(indexSelected > colorSwatches.Length - 1){
					indexSelected = 0;
				}
			}
            SetActiveSwatch(indexSelected);
		}
        else if (colorChanged){
            SelectColor(indexSelected);
            colorChanged = false;
        }
        ToggleShown(activated);
	}
}
