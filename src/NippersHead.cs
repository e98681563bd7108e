/*
 * Detects when the nippers' head enters a tooth and latches onto it. It takes only black teeth
 * without gum trouble, and only when the tool's orientation matches the tooth's jaw; a bad-gum
 * tooth plays voice r-26 instead. A grab raises OnToothTouched, and React or ResetNippersHead
 * releases the latch.
 */
using OBTAVEL;
using OBTAVEL.Audio;
using System.Collections;
using UnityEngine;

public class NippersHead : MonoBehaviour {

    /// <summary>
    /// Serialized, but InitNippersHead overwrites it with the instance passed in.
    /// </summary>
    [SerializeField] private Nippers _nippers;
    [SerializeField] private SpriteRenderer _backPart;

    public System.Action<Vector3, Tooth> OnToothTouched;

    public bool _isOnTooth;

    public void InitNippersHead(Nippers nippers)
    {
        _nippers = nippers;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer == 25)
        {
            var tooth = coll.GetComponent<Tooth>();
            if (tooth != null && !_isOnTooth)
            {
                if (tooth.IsBlack)
                {
                    if (!tooth.IsBadGum)
                    {
                        // Bottom-jaw teeth need the tool turned down and top-jaw teeth need it
                        // turned up; a mismatch is ignored without setting the latch.
                        if ((tooth.ParentJaw == ParentJaw.Bottom &&
                            _nippers.IsInUpPlayZone == true) ||
                            (tooth.ParentJaw == ParentJaw.Top &&
                            _nippers.IsInUpPlayZone == false))
                        {
                            return;
                        }

                        _isOnTooth = true;

                        // While gripping, the back part moves to the Default layer at order 0.
                        // React restores the Instruments layer but leaves order 0, and
                        // ResetNippersHead also restores order 2.
                        _backPart.sortingLayerName = "Default";
                        _backPart.sortingOrder = 0;

                        if (OnToothTouched != null)
                        {
                            OnToothTouched(Input.mousePosition, tooth);
                        }
                    }
                    else
                    {
                        AudioController.Release(StreamGroup.VOICE);
                        AudioController.PlayVoice("r-26");
                    }
                }
            }
        }
    }
    
    public void React()
    {
        _backPart.sortingLayerName = "Instruments";
        StartCoroutine(CanTreat());
    }

    /// <summary>
    /// The latch clears only after 0.5 s, so the head cannot grab another tooth straight after an
    /// extraction.
    /// </summary>
    IEnumerator CanTreat()
    {
        yield return new WaitForSeconds(0.5f);
        _isOnTooth = false;
    }

    public void ResetNippersHead()
    {
        _isOnTooth = false;
        _backPart.sortingLayerName = "Instruments";
        _backPart.sortingOrder = 2;
    }
}
