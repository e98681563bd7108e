/*
 * Caries marker that records its tooth and shows itself when activated and simply hides on
 * deactivation; AttachedTooth keeps its last value after hiding.
 */
using UnityEngine;

public class Caries : MonoBehaviour 
{
	public Tooth AttachedTooth {
		get; 
		private set;
	}

	public void ActivateCaries(Tooth attachedTooth)
	{
		AttachedTooth = attachedTooth; 
		gameObject.SetActive(true);
	}

	public void DeactivateCaries()
	{
		gameObject.SetActive(false);
	}
}
