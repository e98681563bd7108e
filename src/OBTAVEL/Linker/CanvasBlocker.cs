using OBTAVEL.Localization;
using UnityEngine;

namespace OBTAVEL.Linker
{
	/// <summary>
	/// Linker support component
	/// </summary>
	[AddComponentMenu("")]
	public class CanvasBlocker : OBTAVEL.CanvasBlocker
	{
		/// <summary>
		/// Prevent module stripping by IL2CPP
		/// </summary>
		public LinkerWarning lm;
	}
}
