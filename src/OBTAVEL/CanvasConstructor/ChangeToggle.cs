using System;
using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{
	/// <summary>
	/// Passes its Toggle's changes on together with itself.
	/// </summary>
	[RequireComponent(typeof(Toggle))]
	public class ChangeToggle : MonoBehaviour
	{
		public event Action<ChangeToggle, bool> OnChange;

		public Toggle toggle
		{
			get { return GetComponent<Toggle>(); }
		}

		void Awake()
		{
			toggle.onValueChanged.AddListener(Changed);
		}

		void Changed(bool isOn)
		{
			if(OnChange != null)
				OnChange(this, isOn);
		}
	}
}
