/// <summary>
/// The treatment steps. A group's priority is its index, and the groups are shown one after
/// another in this order: each step waits for what the steps before it treat. The mouth is cleaned
/// first; the zoomed groups (broken teeth, caries) come last, just before the saliva tube is taken
/// out, which leaves the zoom, and the braces that end the session.
/// </summary>
public enum InstrumentsGroupType
{
	SalviaInstall,
	WaterRinse,
	BacteriumsGroup,
	GarbageGroup,
	WhiteningGroup,
	SmellsGroup,
	LocalAnesthesiaGroup,
	BlackTeethGroup,
	ImplantsInstallGroup,
	GlobalAnesthesiaGroup,
	BrokenTeethgroup,
	CariesGroup,
	SalviaRemove,
	BracketsGroup
}
