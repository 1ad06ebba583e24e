/*
 * Plays the button sound for static callers through the instance set in Awake, the latest one to
 * wake. A 0.1 second cooldown drops calls that come sooner.
 */
using UnityEngine;

public class UiAudioController : MonoBehaviour
{
    private static UiAudioController instance;

    [SerializeField]
    private AudioClip buttonAudio;

    [SerializeField]
    [Range(0f, 1f)]
    private float buttonAudioVolume = 1f;

    private AudioSource audioSource;

    private float buttonAudioCooldown;

    private void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public static void PlayButtonSound()
    {
        if (instance != null && instance.buttonAudioCooldown <= 0f)
        {
            instance.audioSource.PlayOneShot(instance.buttonAudio, instance.buttonAudioVolume);
            instance.buttonAudioCooldown = 0.1f;
        }
    }

    private void Update()
    {
        if (buttonAudioCooldown > 0f)
        {
            // Unscaled time lets the cooldown run out even when Time.timeScale is 0.
            buttonAudioCooldown -= Time.unscaledDeltaTime;
        }
    }
}
