using UnityEngine;

/// <summary>
/// The mouth opening (its collider is named "ToothEdjectPolygon"). A black tooth pulled out of it
/// is out of the mouth.
/// </summary>
public class EdjectPolygon : MonoBehaviour
{
	public System.Action OnToothEjected;

	private void OnTriggerExit2D(Collider2D coll)
	{
		var tooth = coll.GetComponent<Tooth>();
		if (tooth != null && tooth.IsBlack && OnToothEjected != null)
			OnToothEjected();
	}
}
