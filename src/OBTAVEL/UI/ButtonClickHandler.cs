using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{
	/// <summary>
	/// Base of components that act on the click of their object's Button
	/// </summary>
	[RequireComponent(typeof(Button))]
	public abstract class ButtonClickHandler : MonoBehaviour
	{
		/// <summary> Subscribes to the button </summary>
		protected virtual void Awake()
		{
			GetComponent<Button>().onClick.AddListener(OnButtonClick);
		}

		/// <summary> Called on each click of the button </summary>
		protected abstract void OnButtonClick();
	}
}
