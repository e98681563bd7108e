using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Framework UI component, the base of OBTAVEL.Linker.DialoguePanel
	/// </summary>
	public class DialoguePanel : MonoBehaviour
	{
	}
}
