/*
 * Plays a random footstep clip at a random pitch each time the object has moved more than
 * distanceBetweenSteps from where the last step sounded. While groundedCheck reports it off the
 * ground, steps stop; landing plays one step.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class FootstepsScript : MonoBehaviour {
  [Header("References")]
  [Tooltip("Will randomly play one of the sounds.")]
  public AudioClip[] possibleFootSteps;
  [Tooltip("If this is not null, it will check if grounded before playing a sound.This way, you won't make footstep sounds in the air, like when jumping or falling.It will also make a sound when you land on the ground again")]
  public InputMoveScript groundedCheck;
  AudioSource source;
  Vector3 lastPosMadeSoundAt;
  bool inAir;

  [Header("Values")]
  public float distanceBetweenSteps = 0.5f;
  public float minPitch = 0.65f, maxPitch = 1.0f;

  void Start () {
    source = GetComponent<AudioSource>();
    lastPosMadeSoundAt = transform.position;
  }

  void PlaySound(){
    // Integer Random.Range excludes the upper bound, so every index of possibleFootSteps can be
    // picked.
    source.clip = possibleFootSteps[Random.Range(0, possibleFootSteps.Length)];
    source.pitch = Random.Range(minPitch, maxPitch);
    source.Play();
    // Distance is measured from here, so with 0.5 a step sounds roughly every half unit travelled.
    lastPosMadeSoundAt = transform.position;
  }

  void Update () {
    if(inAir && groundedCheck.grounded){
      //landed on ground after jump/fall, make sound
      inAir = false;
      PlaySound();
    }
    // Runs after the landing check, so an airborne frame leaves inAir set for the distance check
    // below.
    if(groundedCheck != null && !groundedCheck.grounded){
      //not on ground, in air
      inAir = true;
    }

    if(Vector3.Distance(lastPosMadeSoundAt, transform.position) > distanceBetweenSteps && !inAir){
      PlaySound();
    }
  }
}
