/*
 * Exposes a TreatmentState field in the inspector and has no behaviour.
 */
using UnityEngine;

public class InstrumentStateOld : MonoBehaviour {

    public TreatmentState State;

    private void Awake()
    {
      
    }

    void Start () {
		
	}


}
