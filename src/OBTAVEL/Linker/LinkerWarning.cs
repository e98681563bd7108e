namespace OBTAVEL.Linker
{
	/// <summary>
	/// Type the Linker components reference so IL2CPP keeps their modules
	/// </summary>
	public class LinkerWarning
	{
	}
}
