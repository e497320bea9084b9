/*
 * Plays named clips from a list through the attached AudioSource and tracks a Play, Pause or Stop
 * state beside it. A coroutine waits out the time left in the clip, then sets the state to Stop
 * and raises AudioEnded. Play, Pause and Stop cancel any pending wait. Play and, while playing,
 * SetTime start a new wait sized to the time still left, so one end notice is pending at most.
 * Instance finds the component in the scene on first use and caches it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
  private static AudioManager _instance;

  public static AudioManager Instance
  {
    get
    {
      // The scene search runs only while nothing is cached, so later calls reuse the same
      // component; the result is null when the scene has none.
      if (_instance == null)
      {
        _instance = FindObjectOfType<AudioManager>();
      }

      return _instance;
    }
  }

  public List<AudioClip> allClip;

  public enum AudioPlayerState
  {
    Play,
    Stop,
    Pause
  }

  public AudioSource audioSource
  {
    get;
    private set;
  }

  public AudioPlayerState state
  {
    get;
    private set;
  }

  /// <summary>
  /// Raised only by EndAudio after the waited time runs out; Stop does not raise it.
  /// </summary>
  public Action AudioEnded;

  /// <summary>
  /// Handle of the pending EndAudio coroutine, kept so later calls can cancel that wait before a
  /// new one starts.
  /// </summary>
  Coroutine m_endAudio;

  public float currentTime
  {
    get
    {
      if (audioSource.clip != null)
        return audioSource.time;
      return 0;
    }
  }

  void Awake()
  {
    state = AudioPlayerState.Stop;
    audioSource = this.GetComponent<AudioSource>();
  }

  public void Play(string name)
  {
    // Clips are matched by name and the first match wins, so a later clip with the same name is
    // never played.
    AudioClip clip = allClip.Find((AudioClip audioClip) => { return audioClip.name == name; });

    // An unknown name also stops whatever was playing, leaving the source stopped.
    if(clip == null)
    {
      state = AudioPlayerState.Stop;
      audioSource.Stop();
      Debug.LogError("AudioManager => Play : Impossible de trouver le son " + name);
      return;
    }

    audioSource.clip = clip;
    // A named clip starts from its beginning, even over a paused one.
    state = AudioPlayerState.Stop;
    Play();
  }

  public void Play()
  {
    if(audioSource.clip == null)
    {
      Debug.logger.LogError("AudioManager", "Pas de clip audio à jouer");
      return;
    }

    if (m_endAudio != null)
    {
      StopCoroutine(m_endAudio);
      m_endAudio = null;
    }

    // A paused clip resumes and waits only for the rest: a 10 s clip paused at 4 s waits 6 s. From
    // Play or Stop the clip is started again and the whole length is waited.
    switch (state)
    {
      case AudioPlayerState.Play:
      case AudioPlayerState.Stop:
        audioSource.Play();
        m_endAudio = StartCoroutine(EndAudio(audioSource.clip.length));
        break;
      case AudioPlayerState.Pause:
        audioSource.UnPause();
        m_endAudio = StartCoroutine(EndAudio(audioSource.clip.length - currentTime));
        break;
    }
    state = AudioPlayerState.Play;
  }

  /// <summary>
  /// The coroutine is stopped but its handle is kept; Play stops it again harmlessly before
  /// starting a new one. The state changes only from Play, so pausing a stopped clip does nothing
  /// to it.
  /// </summary>
  public void Pause()
  {
    if (m_endAudio != null)
    {
      StopCoroutine(m_endAudio);
    }
    if (state == AudioPlayerState.Play)
    {
      state = AudioPlayerState.Pause;
      audioSource.Pause();
    }
  }

  public void Stop()
  {
    if (m_endAudio != null)
    {
      StopCoroutine(m_endAudio);
      m_endAudio = null;
    }
    state = AudioPlayerState.Stop;
    audioSource.Stop();
  }

  /// <summary>
  /// While playing, the end wait is recomputed from the new position: seeking to 7 s in a 10 s clip
  /// waits 3 s. When paused, Play computes the remainder on resume.
  /// </summary>
  public void SetTime(float time)
  {
    audioSource.time = time;
    if (state == AudioPlayerState.Play)
    {
      if (m_endAudio != null)
      {
        StopCoroutine(m_endAudio);
      }
      m_endAudio = StartCoroutine(EndAudio(audioSource.clip.length - currentTime));
    }
  }

  public bool HaveAudioClip(string audioClipName)
  {
    return allClip.Find((AudioClip audioClip) => { return audioClip.name == audioClipName; }) != null;
  }

  public void AddAudioClip(AudioClip audioClip)
  {
    // Adding a clip that is already in the list, by reference, does nothing.
    if (!allClip.Contains(audioClip))
      allClip.Add(audioClip);
  }

  IEnumerator EndAudio(float time)
  {
    yield return new WaitForSeconds(time);
    state = AudioPlayerState.Stop;
    if (AudioEnded != null)
      AudioEnded();
  }
}
