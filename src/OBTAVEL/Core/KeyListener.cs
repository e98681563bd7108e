using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Reports presses of the added keys; its persistent object is made with the first key.
	/// </summary>
	public class KeyListener : MonoBehaviour
	{
		static KeyListener instance;
		static readonly List<KeyCode> keys = new List<KeyCode>();
		public static event Action<KeyCode> OnKeyPressed;

		/// <summary>
		/// Listens for key and subscribes handler to OnKeyPressed.
		/// </summary>
		public static void AddKey(KeyCode key, Action<KeyCode> handler)
		{
			if(!instance)
			{
				instance = new GameObject("KeyListener").AddComponent<KeyListener>();
				DontDestroyOnLoad(instance.gameObject);
			}
			if(!keys.Contains(key))
				keys.Add(key);
			OnKeyPressed += handler;
		}

		void Update()
		{
			for(int i = 0; i < keys.Count; i++)
				if(Input.GetKeyDown(keys[i]) && OnKeyPressed != null)
					OnKeyPressed(keys[i]);
		}
	}
}
