/*
 * Timeline track for AudioPlayClip and AudioPlayName clips that pushes its settings into each
 * clip's AudioHandler on enable. It copies the group, duplicate flag and mixer group, and turns
 * each clip's clip-in and time scale into start time and pitch. Then it names the track after its
 * group.
 */
using System;
using OBTAVEL.Audio;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Timeline;

namespace OBTAVEL.Playables
{
	[Serializable]
	[TrackColor(0.66f, 0.12f, 0.77f)]
	[TrackClipType(typeof(AudioPlayClip))]
	[TrackClipType(typeof(AudioPlayName))]
	public class AudioPlayTrack : PlayableTrack
	{
		/// <summary>
		/// Audio stream group index.
		/// </summary>
		[AudioGroupIndex]
		public int group;
		
		/// <summary>
		/// Organize audio output.
		/// </summary>
		public AudioMixerGroup mixerGroup = null;

		/// <summary>
		/// Copied to each handler; false makes a start reuse a same-named clip already playing in
		/// the group.
		/// </summary>
		public bool allowDuplicate = true;

		public void OnEnable()
		{
			RefreshTrack();
			RefreshName();
		}

		public void RefreshName()
		{
			ResetName();
		}

		public void ResetName()
		{
			name = "Play " + AudioGroupSettings.GetDefaultNameGroup(group);
		}

		public void RefreshTrack()
		{
			// An exception is logged and the remaining clips are skipped.
			try
			{
				if (m_Clips != null)
				{
					for (int i = 0; i < m_Clips.Count; i++)
						RefreshClip(m_Clips[i]);
				}
			}
			catch(Exception e)
			{
				Utils.LogException(e, "Audio Track");
			}
		}
		
		public void RefreshClip(TimelineClip timelineClip)
		{	
			UnityEngine.Object clipAsset = timelineClip.asset;
			
			if (ReferenceEquals(clipAsset, null))
				return;

			var asset = clipAsset as AudioPlayAsset;
			
			if (ReferenceEquals(asset, null))
			{
				Debug.LogError("OBTAVEL Audio Track are not supported Unity Audio Source.");
				return;
			}

			AudioHandler stream = asset.audio.stream;

			stream.stream_group_id = group;
			
			stream.duplicates_allowed = allowDuplicate;
			
			stream.mixer_group = mixerGroup;

			stream.start_time = (float)timelineClip.clipIn;

			// A clip sped up to 2x on the timeline plays at pitch 2.
			stream.pitch = (float)timelineClip.timeScale;
			
			timelineClip.displayName = asset.ToString();
		}
	}
}
