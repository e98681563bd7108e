/// <summary>
/// The screen edge a tray comes in from.
/// </summary>
public enum AlingnmentSide
{
	Left,
	Right,
	Top
}
