using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace OBTAVEL
{
	/// <summary>
	/// Allows control of vibration on iOS and Android devices
	/// </summary>
	public static class Vibration
	
	{
		/// <summary>
		/// Occurs when enabled vibro mode has been changed
		/// </summary>
		public static event Action<bool> OnVibroEnabled;
		
		const string native_android_class_name = "com.psvplugins.nativevibration.Vibration";
		const string settings_enabled = "vibroEnabled";
		const int code_invalid = -5;
		const int code_unknown = -1;
		const int code_disabled = 0;
		const int code_enabled = 1;
		
		static AndroidJavaClass native_android_class = null;
		/// <summary>
		/// The state starts at code_unknown, so the saved preference is read on first use.
		/// </summary>
		static int valid_state = code_unknown;	
		
		/// <summary>
		/// Enables the vibro.
		/// The client's preference is saved with the call PlayerPrefs.Save() if save_settings is <c>true</c>.
		/// </summary>
		/// <param name="enabled">The value that is written to variable <c>enabled</c>.</param>
		/// <param name="save_settings">Saving setting in PlayerPrefs(not default).</param>
		public static void SetEnabled(bool enabled, bool save_settings = false)
		{
			if (save_settings)
			{
				PlayerPrefs.SetInt(settings_enabled, enabled ? code_enabled : code_disabled);
				NextFrameCall.SavePrefs();
			}
			
			// Once the native class has failed to load, the state stays code_invalid and later
			// calls cannot re-enable vibration.
			if (valid_state != code_invalid)
				valid_state = enabled ? code_enabled : code_disabled;
			
			if (OnVibroEnabled != null)
				OnVibroEnabled(enabled);
		}

		/// <summary>
		/// Gets the vibro is enabled.
		/// </summary>
		/// <returns>The vibro is enabled.</returns>
		public static bool IsEnabled()
		{
			if (valid_state == code_unknown)
				valid_state = PlayerPrefs.GetInt(settings_enabled, code_enabled);
			return (valid_state == code_enabled);
		}

		/// <summary>
		/// Vibrate device for a specified number of milliseconds.
		/// </summary>
		/// <param name="milliseconds">Duration in milliseconds.</param>
		public static void Vibrate(long milliseconds)
		{
			CallNative("Vibrate", milliseconds);
		}

		/// <summary>
		/// Vibrates device using a pattern provided by the developer.
		/// </summary>
		/// <param name="pattern">Duration in milliseconds with vibrations.</param>
		public static void VibratePattern(long[] pattern)
		{
			CallNative("VibratePattern", (object)pattern);
		}

		/// <summary>
		/// Cancel any vibration in progress.
		/// </summary>
		public static void Cancel()
		{
			CallNative("Stop");
		}
		
		/// <summary>
		/// Determines whether this instance is allow platform the specified platform.
		/// </summary>
		/// <returns><c>true</c> if this instance is allow platform the specified platform; otherwise, <c>false</c>.</returns>
		/// <param name="platform">Platform.</param>
		public static bool IsAllowPlatform(RuntimePlatform platform)
		{
			return platform == RuntimePlatform.Android;
		}

		/// <summary>
		/// On platforms other than Android this does nothing beyond the state check.
		/// </summary>
		private static void CallNative(string nameMethod, params object[] args)
		{
			// The saved preference is read lazily, on the first native call, and only while the
			// state is code_unknown.
			if (valid_state == code_unknown)
				valid_state = PlayerPrefs.GetInt(settings_enabled, code_enabled);
			
			// This returns for both code_disabled and code_invalid, so no native call is tried
			// after a failure.
			if (valid_state != code_enabled)
				return;
			
			if (Application.platform == RuntimePlatform.Android)
			{
				try
				{
					// The Java class is looked up once and cached; a raw class pointer of zero
					// marks the plugin as missing.
					if (native_android_class == null)
					{
						native_android_class = new AndroidJavaClass(native_android_class_name);
						if (native_android_class == null || native_android_class.GetRawClass() == IntPtr.Zero)
						{
							valid_state = code_invalid;
							return;
						}
					}
					
					native_android_class.CallStatic(nameMethod, args);
				}
				catch (Exception e)
				{
					// Any exception from the lookup or the call disables vibration for the rest of
					// the session.
					Utils.LogException(e, "Vibration: " + native_android_class_name + " class not found!\n");
					valid_state = code_invalid;
				}
			}
		}
	}
}
