/*
 * Plays named timelines on this object's PlayableDirector and switches the game to the cutscene
 * state when playback starts. When playback stops, it switches to the follow-up state of each
 * entry whose name matches the director's current asset name. Play looks up entries by their own
 * name instead.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TimelineManager : MonoBehaviour
{
    public PlayableDirector timelinePlayer;

    public PlayableT[] playables;

    public bool playAsap = false;

    public void OnEnable()
    {
        timelinePlayer = GetComponent<PlayableDirector>();
        timelinePlayer.played += TimelinePlayer_played;
        timelinePlayer.stopped += TimelinePlayer_stopped;
        if (playAsap)
        {
            timelinePlayer.Play();
        }
    }

    private void TimelinePlayer_stopped(PlayableDirector obj)
    {
        foreach(PlayableT p in playables)
        {
            // The entry name is compared with the asset's name, so the state switch happens only
            // when the two are equal.
            if (p.name == timelinePlayer.playableAsset.name)
            {
                GameManager.Instance.SwitchGameState(p.stateAfterPlaying);
            }
        }
    }

    private void TimelinePlayer_played(PlayableDirector obj)
    {
        GameManager.Instance.SwitchGameState(GameState.CUTSCENE);
    }

    public void OnDisable()
    {
        timelinePlayer.played -= TimelinePlayer_played;
        timelinePlayer.stopped -= TimelinePlayer_stopped;
    }

    public void Play(string n)
    {
        foreach (PlayableT p in playables)
        {
            if (n == p.name)
            {
                // Each matching entry is played in turn, so with duplicate names the last match is
                // the one left playing.
                timelinePlayer.Play(p.asset);
            }
        }
    }
}

[System.Serializable]
public struct PlayableT
{
    public string name;
    public GameState stateAfterPlaying;
    public PlayableAsset asset;
}
