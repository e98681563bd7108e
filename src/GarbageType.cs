/// <summary>
/// Food remains or tartar (the "Tartar/..." tagged patches); the probe removes both.
/// </summary>
public enum GarbageType
{
	Garbage,
	Tartar
}
