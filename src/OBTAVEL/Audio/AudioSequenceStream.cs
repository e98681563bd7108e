/*
 * Plays an AudioHandler's clips one after another on one AudioStream's source, as a coroutine that
 * the constructor starts at once. Each step yields either the interval before a clip or a wait for
 * the source to finish it. The sequence then repeats or calls CompleteStream.
 */
using UnityEngine;
using System.Collections;

namespace OBTAVEL.Audio
{
	/// <summary>
	/// Sound sequence controller.
	/// </summary>
	internal sealed class AudioSequenceStream : IEnumerator
	{
		public readonly AudioStream stream;
		public readonly AudioClip[] clips;
		public readonly float[] intervals;
		public readonly float length;
		/// <summary>
		/// A negative value loops forever. With 3, the sequence plays three times: two Reset passes
		/// take it from 3 to 2 to 1, and then it completes.
		/// </summary>
		public int repeats = 0;
		
		int index = 0;
		bool delayNow = false;
		Coroutine coroutine = null;

		public AudioSequenceStream(AudioStream stream, AudioHandler handler)
		{
			this.stream = stream;
			this.clips = handler.audio_clips;
			this.intervals = handler.intervals;
			this.repeats = handler.repeats;
			this.delayNow = true;
			this.length = handler.CalculateFullLength();
			this.coroutine = CoroutineHandler.Start(this);
		}

		public void StopCoroutine()
		{
			CoroutineHandler.Stop(coroutine);
			coroutine = null;
		}
		
		#region IEnumerator implementation

		public object Current{ get; private set; }

		public bool MoveNext()
		{
			Current = null;

			// Interval i is waited before clip i; one extra interval past the last clip is waited
			// before the sequence completes.
			if (delayNow && intervals != null && index < intervals.Length)
			{
				if (stream.ignoreListenerPause)
					Current = new WaitForSecondsRealtime(intervals[index]);
				else
					Current = new WaitForSeconds(intervals[index]);
				
				delayNow = false;
			}
			else if (index < clips.Length)
			{
				// A null clip is skipped with no wait.
				if (clips[index])
				{
					stream.GetSource().clip = clips[index];
					stream.GetSource().Play();
					Current = new WaitForEndAudioSource(stream.GetSource());
				}
				
				index++;
				delayNow = true;
			}
			else if (repeats < 0 || repeats > 1)
			{
				Reset();
				repeats--;
			}
			else
			{
				stream.CompleteStream();
				return false;
			}
			
			return true;
		}

		public void Reset()
		{
			index = 0;
			delayNow = true;
		}
		#endregion
	}
}
