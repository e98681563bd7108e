using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// A service notice of the UI (e.g. about a download); Hide takes down every one that is shown.
	/// </summary>
	public class ServiceMessage : MonoBehaviour
	{
		static readonly List<ServiceMessage> shown = new List<ServiceMessage>();

		void OnEnable()
		{
			shown.Add(this);
		}

		void OnDisable()
		{
			shown.Remove(this);
		}

		public static void Hide()
		{
			for(int i = shown.Count - 1; i >= 0; i--)
				shown[i].gameObject.SetActive(false);
		}
	}
}
