/*
 * Plays background music and short sound effects through AudioSource components added to one
 * persistent object. Music uses a single source whose volume is faded with DOTween; switching
 * tracks fades out over one second, swaps the clip and fades back in. Sound effects take sources
 * from an unused list, move them to a used list while playing, and return them when they finish or
 * are stopped, with at most poolCount idle sources kept. GameSetup must run before any play call,
 * since it creates the music source and both lists. SoundOff blocks new music and pooled sounds
 * but does not stop what is already playing.
 */
using DG.Tweening;
using Kit;
using Kit.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager> {
    private AudioSource musicAudioSource;
    private List<AudioSource> unusedSoundAudioSourceList;
    private List<AudioSource> usedSoundAudioSourceList;
    private float musicVolume = 1;
    private float soundVolume = 1;
    /// <summary>
    /// Upper bound on idle sources kept in the unused list; a source handed back while the list
    /// already holds this many is destroyed instead.
    /// </summary>
    private int poolCount = 3;
    /// <summary>
    /// Kept so PlayMusic can cancel a fade-out begun by StopMusic.
    /// </summary>
    private Tween stopMusicTween;
    public bool SoundOff { get;private set; }

    protected override void GameSetup()
    {
        base.GameSetup();
        gameObject.name = "AudioManager";
        DontDestroyOnLoad(gameObject);

        musicAudioSource = gameObject.AddComponent<AudioSource>();
        unusedSoundAudioSourceList = new List<AudioSource>();
        usedSoundAudioSourceList = new List<AudioSource>();
    }

    public  void PlayMusic(AudioResource clip,bool loop = true) {
        Kit.XDebug.XLogger.Debug("play  music "+clip.path);
        if (SoundOff) return;
        // A stop still fading out would otherwise end the new track when it completes.
        stopMusicTween?.Kill();

        // With nothing playing there is nothing to fade out, so the new clip starts at volume 0
        // and rises to musicVolume over 3 seconds.
        if (!musicAudioSource.isPlaying) {
            SetMusic(clip, loop);
            musicAudioSource.volume = 0;
            DOTween.To(()=> musicAudioSource.volume,value=> {
                musicAudioSource.volume = value;
            },musicVolume,3);

            return;
        }

        // Crossfade path: fade the current track to 0 over 1 second, then swap the clip in
        // OnComplete and fade back up over 1 second. These tweens are not stored in
        // stopMusicTween.
        DOTween.To(() => musicAudioSource.volume, value => {
            musicAudioSource.volume = value;
        }, 0, 1).OnComplete(()=> {
            SetMusic(clip, loop);
            DOTween.To(()=>musicAudioSource.volume,value=> {
                musicAudioSource.volume = value;
            },musicVolume,1);
        });
    }

    private void SetMusic(AudioResource clip, bool loop = true) {
        musicAudioSource.clip = clip.Get();
        musicAudioSource.clip.LoadAudioData();
        musicAudioSource.loop = loop;
        musicAudioSource.Play();
    }

    public void SetSoundOff(bool ifOff) {
        SoundOff = ifOff;
    }

    public void StopMusic() {
        Kit.XDebug.XLogger.Debug("Stop music");

        if (!musicAudioSource.isPlaying) {
            return;
        }

        stopMusicTween = DOTween.To(() => musicAudioSource.volume, value => {
            musicAudioSource.volume = value;
        }, 0, 3).OnComplete(()=> {
            musicAudioSource.Stop();
        });
    }

    public  void PlaySound(AudioResource clip, System.Action action=null) {
        if (SoundOff)
            return;
        var source = GetAudioSource();
        source.clip = clip.Get();
        source.clip.LoadAudioData();
        source.volume = soundVolume;
        source.loop = false;
        source.Play();
        StartCoroutine(WaitPlayEnd(source, action));
    }

    public AudioSource PlayLoopSound(AudioResource clip) {
        if (SoundOff)
            return null;
        var source = GetAudioSource();
        source.clip = clip.Get();
        source.clip.LoadAudioData();
        source.volume = soundVolume;
        source.loop = true;
        source.Play();
        return source;
    }

    public void StopLoopSound(AudioSource source) {
        if (source == null) {
            Kit.XDebug.XLogger.Error("can't stop null audio source");
            return;
        }
        source.Stop();
        UsedToUnused(source);
    }

    /// <summary>
    /// One-shot positional playback through Unity's own temporary source, outside the pool,
    /// soundVolume and the SoundOff check.
    /// </summary>
    public void Play3dSound(AudioResource clip,Vector3 position) {
        AudioClip audioClip = clip.Get();
        AudioSource.PlayClipAtPoint(audioClip,position);  
    }

    IEnumerator WaitPlayEnd(AudioSource audioSource, System.Action action) {
        // Checks once per frame until the source stops; the source goes back to the pool before
        // the callback runs.
        yield return new WaitUntil(() => !audioSource.isPlaying);
        UsedToUnused(audioSource);
        action?.Invoke();
    }

    AudioSource GetAudioSource() {
        if (unusedSoundAudioSourceList.Count == 0) {
            var newSource = gameObject.AddComponent<AudioSource>();
            usedSoundAudioSourceList.Add(newSource);
            return newSource;
        } else {
            return UnusedToUsed();
        }
    }

    AudioSource UnusedToUsed() {
        AudioSource audioSource = unusedSoundAudioSourceList[0];
        unusedSoundAudioSourceList.RemoveAt(0);
        usedSoundAudioSourceList.Add(audioSource);

        return audioSource;
    }

    void UsedToUnused(AudioSource audioSource) {
        if (usedSoundAudioSourceList.Contains(audioSource)) {
            usedSoundAudioSourceList.Remove(audioSource);
        }

        // Example with poolCount 3: when three idle sources already exist, a fourth one handed
        // back is destroyed. The Contains check keeps a source from being listed twice if it is
        // returned again.
        if (unusedSoundAudioSourceList.Count >= poolCount) {
            Destroy(audioSource);
        } else if (audioSource != null && !unusedSoundAudioSourceList.Contains(audioSource)) {
            unusedSoundAudioSourceList.Add(audioSource);
        }
    }
}
