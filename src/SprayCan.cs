/*
 * Animates and sounds a spray-paint can. Changing colour shakes it, tints the particle effect and
 * swaps its label texture, while spraying plays the particles with a looping sound. The Animator
 * integer AnimState is set to 1 when shaking, 2 while spraying and 0 otherwise, optionally after a
 * delay, through the SetAnimationTo coroutine.
 */
using System.Collections;
using UnityEngine;

public class SprayCan : MonoBehaviour
{
    [Header("Sound effects")]
    public AudioClip shakeSound;
    public AudioClip spraySound;

    AudioSource canAudioSource;

    [Header("Particles")]
    public ParticleSystem sprayPaintEffect;
    Color paintColor;

    [Header("Can Values")]
    public Texture[] labelTextures;
    public float shakeSoundDelay = 0.34f;
    public float soundMinPitch = 0.5f;
    public float soundMaxPitch = 1.5f;
    public float particlesAlpha = 0.25f;
    public float shakeAnimLength = 1.0f;
    public float sprayAnimLength = 1.0f;
    [Tooltip("The section of the can that has the label that is changed.")]
    public GameObject canLabelSection;

    [Header("Animation")]
    Animator animator;
    public void Start(){
        animator = GetComponent<Animator>();
        canAudioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Each call is a separate coroutine, so several delayed changes can be pending at once and the
    /// last to finish decides the state.
    /// </summary>
    IEnumerator SetAnimationTo(int anim, float inSecs = 0.0f){
        yield return new WaitForSeconds(inSecs);
        animator.SetInteger("AnimState", anim);
    }

    public void SetSprayPaintEffectColor(Color col, int labelIndex){
        ShakeCan();
        // Only the alpha is replaced, so every colour's particles share the same transparency,
        // 0.25 by default.
        col.a = particlesAlpha;
        sprayPaintEffect.GetComponent<Renderer>().material.SetColor("_TintColor", col);
        SetLabel(labelIndex);
        // Returns the can to state 0 once the shake animation length has passed.
        StartCoroutine(SetAnimationTo(0, shakeAnimLength));
    }
           
    public void ShakeCan(){
        StartCoroutine(SetAnimationTo(1));
        // Turns off the looping that Spray may have set, so the shake sound plays once.
        canAudioSource.loop = false;
        PlaySound(shakeSound, shakeSoundDelay);
    }

    public void SetLabel(int labelIndex){
        // Invalid indexes are logged and leave the label unchanged.
        if(labelIndex < 0 || labelIndex > labelTextures.Length - 1){
            Debug.Log("Incorrect index for label[" + labelIndex + "]", this);
            return;
        }
        Renderer rend = canLabelSection.GetComponent<Renderer>();
        rend.material.mainTexture = labelTextures[labelIndex];
    }

    void PlaySound(AudioClip clip, float delay = 0.0f){
        canAudioSource.clip = clip;
        // Each play picks a new pitch, between 0.5 and 1.5 by default.
        canAudioSource.pitch = Random.Range(soundMinPitch, soundMaxPitch);
        canAudioSource.PlayDelayed(delay);
    }
    
    public void Spray(){
        if(sprayPaintEffect != null){
            StartCoroutine(SetAnimationTo(2));
            sprayPaintEffect.Play();
            // The looped spray sound starts only when nothing is playing, so holding spray does
            // not restart it every frame.
            if(!canAudioSource.isPlaying){
                canAudioSource.loop = true;
                PlaySound(spraySound);
            }
        }
    }

    public void StopSpraying(){
        // Does nothing unless the particles are playing, so calling it every frame while not
        // spraying has no effect.
        if(sprayPaintEffect != null && sprayPaintEffect.isPlaying){
            sprayPaintEffect.Stop();
            canAudioSource.Stop();
            StartCoroutine(SetAnimationTo(0));
        }
    }
}
