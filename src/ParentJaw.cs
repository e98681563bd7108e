/// <summary>
/// Top is 0, so a field of this type that was never set reads as Top.
/// </summary>
public enum ParentJaw
{
	Top,
	Bottom
}
