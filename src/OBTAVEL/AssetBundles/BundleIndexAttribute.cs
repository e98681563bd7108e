using System;
using UnityEngine;

namespace OBTAVEL.AssetBundles
{
	/// <summary>
	/// Marks an int field as an index into the bundles of the AssetBundles Settings.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class BundleIndexAttribute : PropertyAttribute { }
}
