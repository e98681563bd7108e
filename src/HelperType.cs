/// <summary>
/// Five kinds of helper, each named for a mouth problem or treatment step.
/// </summary>
public enum HelperType
{
	Caries,
	Seal,
	Garbage,
	Gum,
	BlackTooth
}
