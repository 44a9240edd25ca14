/*
 * Keeps a single sound player alive across scene loads and plays a given clip on its audio source.
 */
using UnityEngine;

public class SoundManagerScript : MonoBehaviour
{
    public AudioSource audioSource;

    public static SoundManagerScript Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    public void PlaySound(AudioClip clip)
    {
        audioSource.clip = clip;
        // Setting a new clip cuts off whatever this source was playing.
        audioSource.Play();
    }
}
