/// <summary>
/// The diseases counted for the bill. Values run from 0 without gaps, as
/// DentistsCabinet.SaveDiseasesList casts indexes to this type.
/// </summary>
public enum Disease
{
	Caries,
	Garbage,
	Scurf,
	Yellow,
	Smell,
	Bacteries,
	Black,
	Broken
}
