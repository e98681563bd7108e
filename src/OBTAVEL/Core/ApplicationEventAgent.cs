using System;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Passes the application's pause and resume on; its persistent object is made with the first subscriber.
	/// </summary>
	public class ApplicationEventAgent : MonoBehaviour
	{
		static ApplicationEventAgent instance;
		static event Action<bool> onPause;

		/// <summary>
		/// true when the application goes to the background, false when it comes back.
		/// </summary>
		public static event Action<bool> OnPause
		{
			add
			{
				if(!instance)
				{
					instance = new GameObject("ApplicationEventAgent").AddComponent<ApplicationEventAgent>();
					DontDestroyOnLoad(instance.gameObject);
				}
				onPause += value;
			}
			remove { onPause -= value; }
		}

		void OnApplicationPause(bool pause)
		{
			if(onPause != null)
				onPause(pause);
		}
	}
}
