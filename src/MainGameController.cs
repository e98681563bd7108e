/*
 * These static fields carry the chosen character between scenes, with Drug as the default.
 */
using UnityEngine;

public static class MainGameController
{
	public static int RootCharIndex = 0;
	public static CharNames SelectedCharacter = CharNames.Drug;
}
