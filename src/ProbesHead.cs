/*
 * Watches what the probe's head touches. On entering any trigger it records its height, unless the
 * probe is AtStart. On leaving garbage or tartar while the probe isn't Treating, it clears the
 * stored heights or kills the tartar sprite's tweens. InitProbeHead must run before any trigger
 * event.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ProbesHead : MonoBehaviour
{
    private float _startPos;
    private float _currentPos;

    private Probe _probe;
    private Collider2D _collider;

    private List<Tooth> treatedTeeth = new List<Tooth>();
  
    public void InitProbeHead(Probe probe)
    {
        _probe = probe;
        _collider = GetComponent<Collider2D>();
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (_probe.TreatmentState != TreatmentState.AtStart)
        {
            _startPos = transform.position.y;
        }
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if (_probe.TreatmentState != TreatmentState.Treating)
        {
            if (coll.tag == "Garbage/Top" || coll.tag == "Garbage/Bottom")
            {
                _startPos = 0;
                _currentPos = 0;
            }

            if (coll.tag == "Tartar/Top" || coll.tag == "Tartar/Bottom")
            {
                // Tweens on the tartar are left running while the probe is Disabled.
                if (_probe.TreatmentState != TreatmentState.Disabled)
                {
                    coll.gameObject.GetComponent<SpriteRenderer>().DOKill();
                }
            }
        }
    }
}
