/*
 * Stretches a menu button vertically while Scale(true) is in effect and eases it back to its
 * original height otherwise.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour {
    float origYScale;
    bool scaleUp;
    public float scaleSpeed = 0.1f;
    public float yScaleWhenHoveredOver = 1.2f;
    void Start(){
        // OnEnable runs before Start and sets the scale to one, so on first enable this records a
        // y scale of 1.
        origYScale = transform.localScale.y;
    }

    void OnEnable(){
        scaleUp = false;
        transform.localScale = Vector3.one;
    }

    public void Scale(bool scale){
        scaleUp = scale;
    }

    void Update(){
        Vector3 startScale = transform.localScale;
        Vector3 targetScale = (scaleUp 
                            ? new Vector3(1.0f, yScaleWhenHoveredOver, 1.0f)
                            : new Vector3(1.0f, origYScale, 1.0f));

        // Vector3.Lerp clamps its factor to 1, so once Time.time * scaleSpeed reaches 1 (10 s with
        // 0.1) each frame sets the target scale directly.
        transform.localScale = Vector3.Lerp(transform.localScale, targetScale, Time.time * scaleSpeed);
    }
}
