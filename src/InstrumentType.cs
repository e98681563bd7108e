/// <summary>
/// The kind of an instrument; MouthConroller.ShowDiseaseHelp picks the helper by it.
/// </summary>
public enum InstrumentType
{
	SalivaTube,
	SalivaTubeRemover,
	Water,
	Dandruff,
	Probe,
	Toothbrush,
	Spray,
	LocalAnesthesia,
	Nippers,
	ImplantsPanel,
	GlobalAnesthesia,
	BrokenPartsPanel,
	Light,
	Drill,
	SealProbe,
	SealMaterial,
	BracketsPanel
}
