using UnityEngine;

/// <summary>
/// Marks a character object with the character it shows.
/// </summary>
public class TypedCharacter : MonoBehaviour
{
	public CharNames Name;
}
