using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Calls every static StaticAwake method marked with AwakeStaticAttribute, once a session, when the first
	/// AwakeStatic awakes; the classes then report themselves done.
	/// </summary>
	[DisallowMultipleComponent]
	public class AwakeStatic : MonoBehaviour
	{
		static bool called;
		static readonly HashSet<Type> waiting = new HashSet<Type>();

		void Awake()
		{
			if(called)
				return;
			called = true;
			foreach(Type type in typeof(AwakeStatic).Assembly.GetTypes())
			{
				MethodInfo method = type.GetMethod("StaticAwake", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				AwakeStaticAttribute mark = method == null ? null : method.GetCustomAttribute<AwakeStaticAttribute>();
				if(mark == null)
					continue;
				if(!mark.done_on_return)
					waiting.Add(type);
				method.Invoke(null, null);
				if(mark.done_on_return)
					Done(type);
			}
		}

		/// <summary>
		/// Reports the static awake of type finished; the last one logs that all are done.
		/// </summary>
		public static void Done(Type type)
		{
			if(waiting.Remove(type) && waiting.Count == 0)
				Debug.Log("AwakeStatic: all static awakes done.");
		}
	}
}
