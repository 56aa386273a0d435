/*
 * Routes player input each frame. Jumping and walking or running go to InputMoveScript, the P key
 * saves changed textures, and painting asks the PaintCursor to draw and drives the SprayCan
 * accordingly. Nothing runs, mouse look included, until EnableInput(true) is called, since
 * allowInput starts false.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour {
    enum MovementType { Walking, Flying}

    MovementType moveType;
    bool allowInput;
    InputMoveScript input;
    PaintCursor paintCursor;
    SprayCan sprayCan;
    MouseLook mouseLook;

	// Use this for initialization
	void Start () {
        input = GetComponent<InputMoveScript>();
        paintCursor = FindObjectOfType<PaintCursor>();
        sprayCan = FindObjectOfType<SprayCan>();
        mouseLook = GetComponent<MouseLook>();
	}
	
    void UpdateMovement(){
        float xMov = Input.GetAxisRaw("Horizontal");
		float zMov = Input.GetAxisRaw("Vertical");
        input.movementType = Input.GetKey(PlayerControls.runKey) 
                           ? InputMoveScript.MovementType.Run 
                           : InputMoveScript.MovementType.Walk;
        // Normalising keeps diagonal input at unit length, e.g. (1, 0, 1) becomes about (0.707, 0,
        // 0.707).
        Vector3 movement = new Vector3(xMov, 0.0f, zMov).normalized;
		this.input.Move(movement);
    }

    public void EnableInput(bool enabled){
        allowInput = enabled;
    }

	// Update is called once per frame
	void Update () {
        mouseLook.mouseLookEnabled = allowInput;
		if (allowInput) {
			if(Input.GetKey(KeyCode.P)){
				// Uses GetKey rather than GetKeyDown, so saving repeats on every frame P is held.
				TextureAssigner.SaveTexturesOfChangedPaintObjects();
			}

			if(Input.GetKey(PlayerControls.jumpKey)){
				input.Jump();
			}

			UpdateMovement();

			if(paintCursor == null || sprayCan == null){
				return;
			}
			// AttemptDraw is only called while a paint input is held; the can sprays only when it
			// reports success and is otherwise told to stop.
			if((Input.GetMouseButton(0) || Input.GetKey(PlayerControls.alternatePaintKey)) && paintCursor.AttemptDraw()){
				sprayCan.Spray();
			}
			else{
				sprayCan.StopSpraying();
			}
		}
	}
}
