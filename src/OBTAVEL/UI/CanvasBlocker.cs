using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Framework UI component, the base of OBTAVEL.Linker.CanvasBlocker
	/// </summary>
	public class CanvasBlocker : MonoBehaviour
	{
	}
}
