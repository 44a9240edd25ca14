/*
 * Crossfades two music layers and plays or pauses every AudioSource on this object as one set. The
 * layers are the first two sources that Awake collects. SwitchGroup runs two volume fades at once
 * so that one layer fades in while the other fades out. The crowd, sound check and click sources
 * are separate references that nothing in this class plays.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    public AudioSource[] music;

    public bool musicIsPlaying;
    public AudioMixer alienGroup;

    public AudioMixer regularGroup;
    private Coroutine activeCoroutineAlien;
    private Coroutine activeCoroutineRegular;


    public AudioSource crowdNoises;
    public AudioSource soundCheck;
    public AudioSource UIClick;
    public AudioSource crowdWoo;
    public AudioSource crowdBoo;


    public void Awake()
    {
        // This replaces whatever was assigned to music in the Inspector, so the array order is the
        // component order on this object. SwitchGroup needs at least two entries.
        music = GetComponents<AudioSource>();
    }

    public void SwitchGroup(bool isRegular)
    {
        if (isRegular)
        {
            StartCoroutine(ChangeAudioMix(music[0], 0f, 0.5f));
            StartCoroutine(ChangeAudioMix(music[1], 1f, 0.5f));
        }
        else
        {
            StartCoroutine(ChangeAudioMix(music[1], 0f, 0.5f));
            StartCoroutine(ChangeAudioMix(music[0], 1f, 0.5f));
        }
    }

    public void StartGameAudio()
    {
        // The flag stops repeated calls from calling Play again on sources that are already
        // playing.
        if (!musicIsPlaying)
        {
            foreach (var m in music)
            {
                m.Play();
            }
        }

        musicIsPlaying = true;
    }

    public void PauseGameAudio()
    {
        musicIsPlaying = false;
        foreach (var m in music)
        {
            m.Pause();
        }
    }


    public IEnumerator ChangeAudioMix(AudioSource ad, float val, float time)
    {
        float i = 0.0f;
        float rate = 1.0f / time;
        float startingVolume = ad.volume;

        // The rate turns the duration into progress per second. For time 0.5 the rate is 2, so at
        // 60 fps i rises about 0.033 per frame and the fade lasts about 30 frames. Mathf.Lerp
        // clamps i, so any overshoot past 1 on the last frame still ends exactly at val.
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            ad.volume = Mathf.Lerp(startingVolume, val, i);
            yield return null;
        }

        yield return null;
    }
  
}
