/*
 * Five seconds after Start, turns this object's first child to 180 degrees about z in world space
 * if IsImplant or IsPart is set. Both flags do the same thing, and an object with no children is
 * left alone.
 */
using System.Collections;
using UnityEngine;

public class RotattionImplant : MonoBehaviour {

    public bool IsImplant;
    public bool IsPart;

    private void Start()
    {
        StartCoroutine(Timer());
    }

    IEnumerator Timer()
    {
        yield return new WaitForSeconds(5);
        if (IsImplant)
        {
            RotateImplant();
        }
        if (IsPart)
        {
            RotatePart();
        }
    }

    void RotateImplant()
    {
        if (transform.childCount != 0)
        {
            transform.GetChild(0).transform.rotation = Quaternion.Euler(0, 0, 180f);
        }
    }

    void RotatePart()
    {
        if (transform.childCount != 0)
        {
            transform.GetChild(0).transform.rotation = Quaternion.Euler(0, 0, 180f);
        }
    }
}
