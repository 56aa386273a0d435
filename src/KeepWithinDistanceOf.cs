/*
 * Each frame, pulls the object back onto a sphere of radius maxDistance around centerPoint
 * whenever it has gone beyond it.
 */
using UnityEngine;

public class KeepWithinDistanceOf : MonoBehaviour {

    public Transform centerPoint;
    public float maxDistance = 25f;

    void Start () {
    }

    void Update () {
        float dist = Vector3.Distance(transform.position, centerPoint.position);
        if(dist > maxDistance){
            Vector3 dir = (transform.position - centerPoint.position);
            dir.Normalize();
            float distPastMax = dist - maxDistance;
            // Example: 30 units away with a maximum of 25 moves it 5 units back toward the centre,
            // leaving it exactly 25 away.
            transform.position -= dir * distPastMax;
        }
    }
}
