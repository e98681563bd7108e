/// <summary>
/// The part of the mouth statistics an update rechecks; Full rebuilds them all.
/// </summary>
public enum MouthStatisticType
{
	BlackTeeth,
	BadGumTeeth,
	BrokenTeeth,
	CariesTeeth,
	YellowTeeth,
	GarbageTeeth,
	Scurf,
	SealNecessityTeeth,
	LightNecessityTeeth,
	LivingBacteriums,
	GlobalAnesthesiaPoints,
	SmellsClouds,
	DisabledTeeth,
	Water,
	Salvia,
	Brackets,
	Full
}
