using UnityEngine;

/// <summary>
/// Plays the named sound effects from Resources/Audio on EffectSource; other scripts reach it
/// through Instance.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    public AudioSource EffectSource;

    private void Awake()
    {
        Instance = this;
    }

    public void PlayAudioEffect(string name)
    {
        EffectSource.PlayOneShot(Resources.Load<AudioClip>("Audio/" + name));
    }
}
