using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Framework UI component, the base of OBTAVEL.Linker.EndlessRotation
	/// </summary>
	public class EndlessRotation : MonoBehaviour
	{
	}
}
