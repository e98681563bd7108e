/*
 * On click, passes this object's inspector-set bracket type to the zone.
 */
using System;
using UnityEngine;

public class Brackets : MonoBehaviour
{
    [SerializeField]
    private BracketsType Type;
	public BracketsZone zone;


    public void OnClickToBrackets()
    {
        zone.SetBrackets(Type);
    }    
}
