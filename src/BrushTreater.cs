/*
 * Trigger relay for the toothbrush. During each physics step that it overlaps a layer-11 collider
 * carrying a Tooth while the brush's TreatmentState is not Disabled, it cleans that tooth.
 * InitBrushTreater must set the brush beforehand.
 */
using UnityEngine;

public class BrushTreater : MonoBehaviour 
{
	Toothbtrush _toothBrush;

	public void InitBrushTreater(Toothbtrush toothBrush)
	{
		_toothBrush = toothBrush;
	}

	void OnTriggerStay2D(Collider2D other)
	{
		if (other.gameObject.layer == 11 && 
			_toothBrush.TreatmentState != TreatmentState.Disabled &&
			(other.GetComponent<Tooth>())) {
			other.GetComponent<Tooth>().CleanTooth();
		} 
	}
}
