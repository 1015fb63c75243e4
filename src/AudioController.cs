/*
 * Plays level music gaplessly by alternating two AudioSources on the DSP clock. source indexes the
 * AudioSource that plays next, and 1 - source the one playing now; each scheduling flips it.
 * Update queues the next clip on the idle source once the current one is within a second of its
 * end, and LoadClip changes what that queued clip will be. Start must run first, after
 * Manager.instance exists.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

    public AudioClip track0, track1, track2, track3, track4, track5;
    AudioSource[] audioSources = new AudioSource[2];
    AudioClip[] audioClips = new AudioClip[6];

    Manager gameManager;
    /// <summary>
    /// loopClip stays -1 unless a looped LoadClip is pending.
    /// </summary>
    int source, loopClip = -1;
    float clipDuration;
    /// <summary>
    /// nextLoopCycle is the DSP time the queued clip starts; timeLeft is the DSP time the current
    /// clip ends.
    /// </summary>
    double nextLoopCycle, timeLeft, time;
    bool playing;

    private void Start()
    {
        gameManager = Manager.instance;
        time = AudioSettings.dspTime;

        audioClips[0] = track0;
        audioClips[1] = track1;
        audioClips[2] = track2;
        audioClips[3] = track3;
        audioClips[4] = track4;
        audioClips[5] = track5;

        audioSources[0] = gameObject.AddComponent<AudioSource>();
        audioSources[0].clip = audioClips[gameManager.levelData.track];
        audioSources[0].playOnAwake = false;

        audioSources[1] = gameObject.AddComponent<AudioSource>();
        audioSources[1].clip = audioClips[gameManager.levelData.track];
        audioSources[1].playOnAwake = false;

    }

    void OnLevelWasLoaded(int level)
    {
    }

    void Update()
    {
        time = AudioSettings.dspTime;

        // While paused, both target times move forward by the real time that passed, so the queue
        // waits.
        if (PauseMenu.gameIsPaused)
        {
            nextLoopCycle += Time.unscaledDeltaTime;
            timeLeft += Time.unscaledDeltaTime;
        }

        if (!playing) return;

        // Example: the current clip ends at dspTime 30.0; from time 29.0 on, the idle source is
        // scheduled for 30.0, and nextLoopCycle becomes 30.0 plus that clip's length.
        if (time + 1 > nextLoopCycle)
        {
            audioSources[source].PlayScheduled(nextLoopCycle);
            Invoke("ClipFinished", (float)nextLoopCycle - (float)time);
            clipDuration = audioSources[source].clip.length;
            nextLoopCycle += clipDuration;
            source = 1 - source;
        }
    }

    public float TimeLeft()
    {
        // Seconds until the current clip ends.
        return (float)timeLeft - (float)time;
    }

    public float ClipLengthCurrent()
    {
        return audioSources[1 - source].clip.length;
    }

    public float ClipLengthNext()
    {
        return audioSources[source].clip.length;
    }

    public void Play()
    {
        if (!playing)
        {
            audioSources[source].Play();
            clipDuration = audioSources[source].clip.length;
            nextLoopCycle = AudioSettings.dspTime + clipDuration;
            timeLeft = nextLoopCycle;
            source = 1 - source;
            playing = true;
        }
    }
    public void Stop()
    {
        audioSources[1 - source].Stop();
        playing = false;
    }

    public void Pause()
    {
        audioSources[1 - source].Pause();
        playing = false;
    }

    public void Resume()
    {
        audioSources[1 - source].Play();
        playing = true;
    }

    public void LoadClip(int clip, bool looped)
    {
        audioSources[source].clip = audioClips[clip];
        if (looped)
            loopClip = clip;
    }
    /// <summary>
    /// Swaps the playing source's clip and restarts it now; with looped, the queued source gets the
    /// same clip.
    /// </summary>
    public void LoadClipImmidiate(int clip, bool looped)
    {
        audioSources[1 - source].clip = audioClips[clip];
        if (looped)
            audioSources[source].clip = audioClips[clip];

        clipDuration = audioSources[1 - source].clip.length;
        nextLoopCycle = AudioSettings.dspTime + clipDuration;
        timeLeft = nextLoopCycle;

        audioSources[1 - source].Play();
        Debug.Log("AudioTimeLeft: " + TimeLeft());
    }

    void ClipFinished()
    {
        if (loopClip > -1)
        {
            LoadClip(loopClip, false);
            loopClip = -1;
        }

        timeLeft += audioSources[1 - source].clip.length;
    }
}
