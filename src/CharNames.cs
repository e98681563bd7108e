/// <summary>
/// Characters that can be picked as the patient
/// </summary>
public enum CharNames
{
	Drug,
	BabyBoy,
	Papa,
	Mama,
	Genka,
	Liza
}
