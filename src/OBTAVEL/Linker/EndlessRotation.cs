using UnityEngine;

namespace OBTAVEL.Linker
{
	/// <summary>
	/// Linker support component
	/// </summary>
	[AddComponentMenu("")]
	public class EndlessRotation : OBTAVEL.EndlessRotation
	{
		/// <summary>
		/// Prevent module stripping by IL2CPP
		/// </summary>
		public LinkerWarning lm;
	}
}
