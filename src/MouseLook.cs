/*
 * Provides first-person mouse look. Horizontal mouse movement turns this object about the world up
 * axis, while vertical movement pitches the main camera, clamped between minXRot and maxXRot.
 * Awake locks and hides the cursor.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour {
    public float mouseSensitivityX = 1;
    public float mouseSensitivityY = 1;
    float verticalLookRotation;
    Vector3 smoothMoveVelocity;

    public float minXRot = -75.0f;
    public float maxXRot = 60.0f;

    public Transform cameraTransform {get; private set;}
    public bool mouseLookEnabled = true;

    void Awake () {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        // Cached once, so a camera tagged as main must exist when Awake runs.
        cameraTransform = Camera.main.transform;
    }

    void Update () {
        if(!mouseLookEnabled)
            return;

        transform.Rotate (Vector3.up * Input.GetAxis ("Mouse X") * mouseSensitivityX);
        verticalLookRotation += Input.GetAxis ("Mouse Y") * mouseSensitivityY;
        verticalLookRotation = Mathf.Clamp (verticalLookRotation, minXRot, maxXRot);
        // Rotating about Vector3.left makes a positive accumulated value tilt the camera upward;
        // the whole angle is rewritten each frame, so the camera keeps only pitch.
        cameraTransform.localEulerAngles = Vector3.left * verticalLookRotation;
    }
}
