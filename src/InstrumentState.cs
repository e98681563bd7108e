/// <summary>
/// Progress of an instrument through its treatment. AvaliableToWork comes first: an instrument that
/// never sets its state (the brackets panel) is enabled as soon as it is necessary.
/// </summary>
public enum InstrumentState
{
	AvaliableToWork,
	WaitingPreviousTreatment,
	NotAvaliableToWork,
	TreatmentEnd,
	DoNotShow
}
