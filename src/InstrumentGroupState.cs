/// <summary>
/// Three stages of an instrument group: not yet used, in use now, already used.
/// </summary>
public enum InstrumentGroupState
{
	WasNotUsed,
	UsingNow,
	WasUsed
}
