/*
 * Custom yield instructions that keep a Unity coroutine waiting while a sound plays: one listens
 * for an AudioStream's stop event, the other polls an AudioSource.
 */
using System.Collections;
using UnityEngine;

namespace OBTAVEL.Audio {
  public class WaitForEndAudio : IEnumerator {
    protected bool isPlaying;

    public WaitForEndAudio(AudioStream stream) {
      if (stream != null && stream.IsPlaying()) {
        isPlaying = true;
        stream.OnStop += OnStopStream;
      }
    }

    protected void OnStopStream() {
      isPlaying = false;
    }

    public bool MoveNext() {
      // A stream that was null or idle at construction ends the wait at once, unless IsValidPlay()
      // returns false.
      return this.isPlaying || !AudioControllerBase.IsValidPlay();
    }

    public void Reset() {

    }

    public object Current
    {
      get { return null; }
    }
  }

  public class WaitForEndAudioSource : IEnumerator {
    private readonly AudioSource source;

    public object Current {
      get { return null; }
    }

    public WaitForEndAudioSource(AudioSource source) {
      this.source = source;
    }

    public bool MoveNext() {
      try {
        // A nonzero sample position keeps the wait going while a clip is paused; any exception
        // ends it.
        return source.isPlaying || source.timeSamples != 0;
      } catch {
        return false;
      }
    }

    public void Reset() {
    }
  }
}
