using UnityEngine;

namespace OBTAVEL.Audio
{
	/// <summary>
	/// Audio toggle component. Use it to add Music/Sounds/Vibro toggle to UI 
	/// <remarks>Requires AudioController and Audio modules</remarks>
	/// </summary>
	[AddComponentMenu("Audio/Audio Toggle", 100)]
	public class AudioToggle : ToggleButton
	{
		public enum Toggles
		{
			Music, Sounds, Vibro
		};

		/// <summary> Defines what toggle rapresents </summary>
		public Toggles ToggleType;
		/// <summary>
		/// Flag whether toggle is active
		/// </summary>
		private bool active;

		/// <summary> Initialization </summary>
		protected override void Awake()
		{
			// The Music and Vibro toggles are hidden on platforms Vibration does not allow.
			// base.Awake is skipped for hidden toggles.
			if ((ToggleType == Toggles.Music || ToggleType == Toggles.Vibro) && 
				!Vibration.IsAllowPlatform(Application.platform))
			{
				gameObject.SetActive(false);
			}
			else
			{
				base.Awake();
			}
		}

		/// <summary> Sets toggle state </summary>
		private void OnEnable()
		{
			SetValues();
		}

		/// <summary> Sets toggle state </summary>
		private void SetValues()
		{
			// Cleared so the SetToggle call below does not run OnValueChanged and save the state
			// it is only displaying.
			active = false;

			// The toggle is on when the channel is off: muted audio or disabled vibration.
			bool state = false;

			switch (ToggleType)
			{
				case Toggles.Music:
					state = StreamGroup.MUSIC.Container().IsMuted();
					break;

				case Toggles.Sounds:
					state = StreamGroup.FX.Container().IsMuted();
					break;

				case Toggles.Vibro:
					state = !Vibration.IsEnabled();
					break;
			}
			// active is set true only after the toggle shows the stored state, so only user
			// changes are applied.
			SetToggle(state);
			active = true;
		}

		/// <summary>
		/// Mute/Unmute or turn on/off audio type when toggle value changes
		/// </summary>
		/// <param name="param">if set to <c>true</c> [param].</param>
		protected override void OnValueChanged(bool param)
		{
			if (active)
			{
				switch (ToggleType)
				{
					case Toggles.Music:
						StreamGroup.MUSIC.Container().Mute(param, save_settings: true);
						break;

					case Toggles.Sounds:
						// Sounds mutes through MuteAllStreams rather than only the FX group that
						// SetValues reads.
						AudioControllerBase.MuteAllStreams(param, save_settings: true);
						break;

					case Toggles.Vibro:
						// Inverted because a checked toggle means vibration is off.
						Vibration.SetEnabled(!param, save_settings: true);
						break;
				}
			}
		}
	}
}
