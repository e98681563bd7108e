using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Framework UI component, the base of OBTAVEL.Linker.PausePanel
	/// </summary>
	public class PausePanel : MonoBehaviour
	{
	}
}
