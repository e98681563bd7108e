using System;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Values fixed by the build.
	/// </summary>
	public static class ConstSettings
	{
		public static string GetApplicationAlias()
		{
			return Application.identifier;
		}

		/// <summary> The game's page in the Android market. </summary>
		public static string GetApplicationMarketURL()
		{
			return "market://details?id=" + Application.identifier;
		}

		/// <summary> The number in a version folder name: "v3" gives 3, none gives 0. </summary>
		public static uint GetVersionNumber(string folder)
		{
			uint version;
			uint.TryParse(new string(Array.FindAll(folder.ToCharArray(), char.IsDigit)), out version);
			return version;
		}
	}
}
