/// <summary>
/// Where a dragged instrument is in its use. Disabled comes first, so an instrument that was never
/// enabled ignores presses.
/// </summary>
public enum TreatmentState
{
	Disabled,
	AtStart,
	Moving,
	OnMouth,
	Treating
}
