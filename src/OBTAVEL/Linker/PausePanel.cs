using OBTAVEL.Localization;
using UnityEngine;

namespace OBTAVEL.Linker
{
	/// <summary>
	/// Linker support component
	/// </summary>
	[AddComponentMenu("")]
	public class PausePanel : OBTAVEL.PausePanel
	{
		/// <summary>
		/// Prevent module stripping by IL2CPP
		/// </summary>
		public LinkerWarning lm;
	}
}
