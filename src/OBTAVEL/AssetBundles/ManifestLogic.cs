/*
 * Bit flags choosing which main-manifest checks run; CheckAll combines both.
 */
using System;
using UnityEngine;

namespace OBTAVEL.AssetBundles
{
	[Serializable, Flags]
	public enum ManifestLogic
	{
		Disabled = 1, CheckLanguages = 2, CheckHashVersion = 4, CheckAll = CheckLanguages | CheckHashVersion,
	}
}
