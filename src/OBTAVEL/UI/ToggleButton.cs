using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{
	/// <summary>
	/// Base of components that act on the changes of their object's Toggle
	/// </summary>
	[RequireComponent(typeof(Toggle))]
	public abstract class ToggleButton : MonoBehaviour
	{
		/// <summary> Toggle of this object </summary>
		protected Toggle toggle;

		/// <summary> Subscribes to the toggle </summary>
		protected virtual void Awake()
		{
			toggle = GetComponent<Toggle>();
			toggle.onValueChanged.AddListener(OnValueChanged);
		}

		/// <summary> Sets the toggle; a change calls OnValueChanged </summary>
		public void SetToggle(bool state)
		{
			toggle.isOn = state;
		}

		/// <summary> Called on each change of the toggle </summary>
		protected abstract void OnValueChanged(bool param);
	}
}
