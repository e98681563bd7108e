using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Framework UI component, the base of OBTAVEL.Linker.QuitMenu
	/// </summary>
	public class QuitMenu : MonoBehaviour
	{
	}
}
