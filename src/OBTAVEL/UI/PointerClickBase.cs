using UnityEngine;
using UnityEngine.EventSystems;

namespace OBTAVEL
{
	/// <summary>
	/// Base of components that act on a pointer click on their object
	/// </summary>
	public abstract class PointerClickBase : MonoBehaviour, IPointerClickHandler
	{
		/// <summary>
		/// Acts on the click; may be called from code without event data.
		/// </summary>
		public abstract void Click(PointerEventData eventData = null);

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			Click(eventData);
		}
	}
}
