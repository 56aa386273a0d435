/*
 * Spins the object continuously about each axis at the given rates, scaled by Time.deltaTime so
 * they are degrees per second regardless of frame rate.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour {
    public float xRotSpeed = 1.0f;
    public float yRotSpeed = 1.0f;
    public float zRotSpeed = 1.0f;

    void Start () {
        
    }

    void Update () {
        transform.Rotate(new Vector3(xRotSpeed, yRotSpeed, zRotSpeed) * Time.deltaTime);
    }
}
