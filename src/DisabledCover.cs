using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lies over an instrument while it is disabled (its collider is off then) and passes presses on to
/// it, so a press on a disabled instrument still gets its answer, the saliva reminder.
/// </summary>
public class DisabledCover : MonoBehaviour, IPointerDownHandler
{
	private BaseInstrument _instrument;

	public void InitDisableCover(BaseInstrument instrument)
	{
		_instrument = instrument;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		_instrument.OnPointerDown(eventData);
	}
}
