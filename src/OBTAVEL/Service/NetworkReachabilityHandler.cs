using System;
using System.Collections;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Holds downloads back while the device has no network.
	/// </summary>
	public static class NetworkReachabilityHandler
	{
		/// <summary>
		/// Waits (showing the waiting notice) while the network is not reachable and still_wait says so.
		/// </summary>
		public static IEnumerator WaitAllowLoading(Func<bool> still_wait)
		{
			if(Application.internetReachability != NetworkReachability.NotReachable || !still_wait())
				yield break;
			WarningPanel panel = WarningPanel.Show(LangTextWaitNetworcConnection(), true);
			while(Application.internetReachability == NetworkReachability.NotReachable && still_wait())
				yield return null;
			if(panel)
				panel.HideMessage();
		}

		/// <summary>
		/// The waiting-for-network notice in the current language.
		/// </summary>
		public static string LangTextWaitNetworcConnection()
		{
			if(LocalizationManager.GetLanguage() == Languages.Language.Russian)
				return "Нет подключения к сети. Ожидание соединения...";
			return "No network connection. Waiting for connection...";
		}
	}
}
