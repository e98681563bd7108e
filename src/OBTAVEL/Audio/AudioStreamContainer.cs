/*
 * Groups the audio streams of one named sound category and applies group-wide volume, mute and
 * stop commands to every bound stream. Volume and mute are read from PlayerPrefs at construction
 * and written back only when a caller passes save_settings. Name lookups compare clip names
 * case-insensitively, and for sequence streams any clip in the sequence matches. Queries and stops
 * first scan this container's streams, then raise an event whose handlers may add to a shared
 * counter by ref.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.Audio {
  /// <summary> Audio group. </summary>
  public sealed class AudioStreamContainer {
    const string settings_volume_pref = "volume";
    const string settings_muted_pref = "muted";

    /// <summary>
    /// Handlers receive the sound name, or null when the request covers every sound, and add their
    /// own matches to counter in place.
    /// </summary>
    public delegate void CounterCallback(string snd_name, ref int counter);

    readonly List<AudioStream> elements = new List<AudioStream>();
    readonly GameObject src_parent;

    public readonly string stream_type_name;
    public readonly AudioGroupSettings group_settings;

    /* Volume */
    float volume;
    bool mute;
    bool solo_playing;
    /// <summary>
    /// Handle of the running fade coroutine; it is stopped before any new fade or direct volume set
    /// and reset to null when a fade completes.
    /// </summary>
    Coroutine fadeVolumeAction;

    public event CounterCallback OnSoundPlayingRequest, OnStopSound;
    public event Action<float> OnGroupVolumeChanged;
    public event Action<bool> OnGroupMuted;

    public AudioStreamContainer(AudioGroupSettings group_settings, string name) {
      stream_type_name = name;
      this.group_settings = group_settings;
      solo_playing = group_settings.isSoloGroup;

      // Keys join the prefix and the group name, so a group named "sfx" reads "volumesfx" and
      // "mutedsfx"; absent keys give full volume and unmuted.
      volume = PlayerPrefs.GetFloat(settings_volume_pref + name, 1f);
      mute = PlayerPrefs.GetInt(settings_muted_pref + name, 0) == 1;

      // Every AudioSource this group creates is added to this one object, which is kept across
      // scene loads.
      src_parent = new GameObject("[" + name + "] AudioSources");
      GameObject.DontDestroyOnLoad(src_parent);
    }

    /// <summary> Stops all sounds with specified name </summary>
    /// <returns>Sounds counter</returns>
    public int StopSound(string snd_name, float fade_duration = 0) {
      if (string.IsNullOrEmpty(snd_name))
        return 0;

      AudioControllerBase.LogMessage("StopSound " + snd_name);
      
      int counter = 0;

      // A sequence stream is stopped and counted once when any of its clips matches, which is why
      // the inner loop breaks. Streams are matched whether or not they are playing.
      for (int i = 0; i < elements.Count; i++) {
        if (elements[i].IsSequence()) {
          for (int j = 0; j < elements[i].sequence_playing.clips.Length; j++) {
            AudioClip clip = elements[i].sequence_playing.clips[j];

            if (clip && snd_name.Equals(clip.name, StringComparison.OrdinalIgnoreCase)) {
              elements[i].Stop(fade_duration);
              counter++;
              break;
            }
          }
        }
        else if (snd_name.Equals(elements[i].GetClipName(), StringComparison.OrdinalIgnoreCase)) {
          elements[i].Stop(fade_duration);
          counter++;
        }
      }
      
      // Listeners can raise counter for sounds stopped elsewhere, and the returned total includes
      // their additions.
      if (OnStopSound != null)
        OnStopSound(snd_name, ref counter);
      
      return counter;
    }

    /// <summary> Check is sound with specified name playing </summary>
    public bool IsSoundPlaying(string snd_name) {
      if (string.IsNullOrEmpty(snd_name))
        return false;

      // Stays zero for this container's own streams, since any local match returns true at once;
      // only event handlers can raise it.
      int counter = 0;

      for (int i = 0; i < elements.Count; i++) {
        if (elements[i].IsPlaying()) {
          if (elements[i].IsSequence()) {
            for (int j = 0; j < elements[i].sequence_playing.clips.Length; j++) {
              AudioClip clip = elements[i].sequence_playing.clips[j];

              if (clip && snd_name.Equals(clip.name, StringComparison.OrdinalIgnoreCase))
                return true;
            }
          }
          else if (snd_name.Equals(elements[i].GetClipName(), StringComparison.OrdinalIgnoreCase))
            return true;
        }
      }

      if (OnSoundPlayingRequest != null)
        OnSoundPlayingRequest(snd_name, ref counter);

      return counter > 0;
    }

    public bool IsSoundPlayingAny() {
      for (int i = 0; i < elements.Count; i++) {
        if (elements[i].IsPlaying())
          return true;
      }

      int counter = 0;

      if (OnSoundPlayingRequest != null)
        OnSoundPlayingRequest(null, ref counter);

      return counter > 0;
    }

    /// <summary> Stops all sounds in this group </summary>
    public void StopSounds(float fade_duration = 0) {
      for (int i = 0; i < elements.Count; i++)
        elements[i].Stop(fade_duration);

      // A null name stands for the whole group; the counter listeners fill in is not returned.
      int counter = 0;

      if (OnStopSound != null)
        OnStopSound(null, ref counter);
    }


    [Obsolete("Use StopSounds() instead")]
    public void Release() {
      StopSounds();
    }

    /// <summary>
    /// Returns a wrapper for the first playing stream that matches, or null; event listeners are
    /// not consulted here.
    /// </summary>
    public PlayingSound GetPlaying(string snd_name) {
      if (string.IsNullOrEmpty(snd_name))
        return null;

      for (int i = 0; i < elements.Count; i++) {
        if (elements[i].IsPlaying()) {
          if (elements[i].IsSequence()) {
            for (int j = 0; j < elements[i].sequence_playing.clips.Length; j++) {
              AudioClip clip = elements[i].sequence_playing.clips[j];

              if (clip && snd_name.Equals(clip.name, StringComparison.OrdinalIgnoreCase))
                return new PlayingSound(elements[i]);
            }
          }
          else if (snd_name.Equals(elements[i].GetClipName(), StringComparison.OrdinalIgnoreCase))
            return new PlayingSound(elements[i]);
        }
      }

      return null;
    }

    public IEnumerable<PlayingSound> GetAllPlaying() {
      for (int i = 0; i < elements.Count; i++) {
        if (elements[i].IsPlaying())
          yield return new PlayingSound(elements[i]);
      }
    }

    /* --------- PRIVATE ---------- */

    internal AudioStream GetEmpty() {
      // Streams with custom_source are never reused; the first idle ordinary stream is returned
      // before a new one is created.
      for (int i = 0; i < elements.Count; i++) {
        if (!elements[i].custom_source && !elements[i].IsPlaying())
          return elements[i];
      }

      AudioControllerBase.LogMessage("Creating new stream on group " + this.stream_type_name); 


      return new AudioStream(src_parent.AddComponent<AudioSource>(), this);
    }

    internal void BindStream(AudioStream stream) {
      this.elements.Add(stream);
    }

    internal void UnbindStream(AudioStream stream) {
      this.elements.Remove(stream);
    }

    /* -------------- STATES PROPERTIES ----------------- */

    /// <summary> Mute this group sounds </summary>
    public void Mute(bool param, bool save_settings = false) {
      this.mute = param;

      if (save_settings) {
        PlayerPrefs.SetInt(settings_muted_pref + stream_type_name, param ? 1 : 0);
        OBTAVEL.NextFrameCall.SavePrefs();
      }
      
      for (int i = 0; i < elements.Count; i++)
        elements[i].OnGroupMute(param);

      if (OnGroupMuted != null)
        OnGroupMuted(param);
    }

    public bool IsMusicLike() {
      return group_settings.isMusicLike;
    }

    /// <summary> Check active status </summary>
    public bool IsMuted() {
      return this.mute;
    }

    public float Volume {
      get { return this.volume; }
      set { SetVolume(value); } 
    }

    public void SetVolume(float volume, bool save_settings = false) {
      // A running fade would keep overwriting the volume set here.
      OBTAVEL.CoroutineHandler.Stop(fadeVolumeAction);
      if (save_settings) {
        PlayerPrefs.SetFloat(settings_volume_pref + stream_type_name, volume);
        OBTAVEL.NextFrameCall.SavePrefs();
      }


      // Streams get the user volume scaled by the group's volume_multiplier, e.g. 0.5 with
      // multiplier 0.8 gives 0.4, while the field and the pref hold the unscaled 0.5.
      float vol = volume * group_settings.volume_multiplier;
      for (int i = 0; i < elements.Count; i++)
        elements[i].OnGroupVolume(vol);

      if (OnGroupVolumeChanged != null)
        OnGroupVolumeChanged(vol);

      // Assigned only after streams and listeners were updated, so OnGroupVolumeChanged handlers
      // reading Volume still see the previous value.
      this.volume = volume;
    }

    /// <summary>
    /// Positive durations save the target immediately and then fade toward it; zero or negative
    /// durations use the instant setter.
    /// </summary>
    public void SetVolume(float volume, float duration, bool save_settings = false) {
      if (duration > 0) {
        if (save_settings) {
          PlayerPrefs.SetFloat(settings_volume_pref + stream_type_name, volume);
          OBTAVEL.NextFrameCall.SavePrefs();
        }

        OBTAVEL.CoroutineHandler.Stop(fadeVolumeAction);
        fadeVolumeAction = OBTAVEL.CoroutineHandler.Start(FadeGropupVolume(volume, duration));
      }
      else {
        this.SetVolume(volume, save_settings);
      }
    }

    public float VolumeMultiplierForStreams() {
      return volume * group_settings.volume_multiplier;
    }

    public bool Solo
    {
      get { return solo_playing; }
      set { solo_playing = value; }
    }

    IEnumerator FadeGropupVolume(float target, float duration) {
      target = Mathf.Clamp01(target);

      // The whole distance is covered in duration seconds using 0.2 s realtime ticks: from 1 to 0
      // over 2 s gives 0.5 per second and 0.1 per tick, so ten ticks.
      var step = (1f / duration) * Mathf.Abs(volume - target);
      var delta = step * 0.2f;

      // MoveTowards never overshoots, so the volume lands exactly on the target and the loop ends.
      while (volume != target) {
        volume = Mathf.MoveTowards(volume, target, delta);

        float vol = volume * group_settings.volume_multiplier;

        for (int i = 0; i < elements.Count; i++)
          elements[i].OnGroupVolume(vol);

        if (OnGroupVolumeChanged != null)
          OnGroupVolumeChanged(volume * group_settings.volume_multiplier);

        yield return new WaitForSecondsRealtime(0.2f);
      }

      fadeVolumeAction = null;
    }
  }
}
