/// <summary>
/// The brace sets, in the order of BracketsZone.Types.
/// </summary>
public enum BracketsType
{
	T1,
	T2,
	T3,
	T4,
	T5,
	T6,
	T7,
	T8,
	T9,
	T10
}
