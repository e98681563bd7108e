using UnityEngine;

/// <summary>
/// The bristles of the toothbrush: foam bubbles come up once it works a tooth and stay until the
/// brush goes back to the tray.
/// </summary>
public class ToothbrushHead : MonoBehaviour
{
	[SerializeField] private ParticleSystem _bubbles;

	private Toothbtrush _toothBrush;

	public void InitToothBrushHead(Toothbtrush toothBrush)
	{
		_toothBrush = toothBrush;
	}

	public void StopBubblesEffect()
	{
		_bubbles.Stop();
	}

	/// <summary>
	/// Same tooth test as BrushTreater, but only while the brush is held.
	/// </summary>
	void OnTriggerStay2D(Collider2D other)
	{
		if (other.gameObject.layer == 11 &&
			_toothBrush.TreatmentState == TreatmentState.Moving &&
			other.GetComponent<Tooth>() != null &&
			!_bubbles.isPlaying)
		{
			_bubbles.Play();
		}
	}
}
