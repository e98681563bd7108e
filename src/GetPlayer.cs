/*
 * Activates three distinct, randomly chosen patients from allPatients when the scene starts.
 */
using UnityEngine;

public class GetPlayer : MonoBehaviour {

    public RectTransform[] allPatients;

	// Use this for initialization
	void Start () {

        for (int i = 0; i < 3; i++)
        {
            GameObject patient = allPatients[Random.Range(0, allPatients.Length)].gameObject;
            if (patient.activeInHierarchy == true)
            {
                // An already active pick does not count, so the draw repeats.
                i--;
            }
            else
            {
                patient.SetActive(true);
            }
        }


        
	}
	
}
