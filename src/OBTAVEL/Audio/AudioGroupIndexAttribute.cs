/*
 * Unity PropertyAttribute marker for fields holding an audio group index.
 */
using System;
using UnityEngine;

namespace OBTAVEL.Audio
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited =  false)]
	public class AudioGroupIndexAttribute : PropertyAttribute
	{
	}
}
