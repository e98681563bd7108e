/// <summary>
/// The way a drill or the nippers are turned by a vertical drag.
/// </summary>
public enum Direction
{
	None,
	Up,
	Down
}
