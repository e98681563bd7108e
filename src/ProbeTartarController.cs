/*
 * Removes a piece of tartar after three probe strokes. A stroke is when the object tagged
 * ProbeHead enters this trigger and then moves more than 0.2 units from its entry point on x or y.
 * Each stroke fades the sprite, plays particles and starts a cleaning sound. When the strokes run
 * out, the Garbage component on this object asks its attached tooth to remove it.
 */
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;

public class ProbeTartarController : MonoBehaviour
{

    public ParticleSystem particle;

    private GameObject _probe;
    /// <summary>
    /// Counts the strokes still needed. Alpha starts at 255 and drops by _alphaCleaningDelta per
    /// stroke, so three strokes take it to 190, 125 and then 60.
    /// </summary>
    private int _countOftry = 3;
    private byte _alphaCleaningDelta = 65;
    private float _distanceToClean = 0.2f;
    private SpriteRenderer _curentSprite;
    private float _startPos_x;
    private float _startPos_y;
    private float _nextPos_x;
    private float _nextPos_y;
    private bool _isExit;
    private bool _isEnter;
    private bool _startCleaning;
    Color32 _color;
    private byte r, g, b, a;

    void Start()
    {
        r = g = b = 212;
        a = 255;
        _isExit = _isEnter = false;
        _startCleaning = false;
        _curentSprite = GetComponent<SpriteRenderer>();
        _color = new Color32(r, g, b, a);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("ProbeHead"))
        {
            // A stroke is armed only here, with the entry point as its origin. After a stroke
            // counts, _startCleaning stays false until the head leaves and enters again.
            _probe = collision.gameObject;
            _startCleaning = true;
            _startPos_x = collision.transform.position.x;
            _startPos_y = collision.transform.position.y;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("ProbeHead"))
        {
           _startCleaning = false;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("ProbeHead"))
        {
            if(_startCleaning)
            {
                _nextPos_x = _probe.transform.position.x;
                _nextPos_y = _probe.transform.position.y;

                // Each axis is checked in both directions. Entering at (1, 1) and reaching (1,
                // 1.25) counts as a stroke.
                if (_nextPos_y - _startPos_y > _distanceToClean || _nextPos_y - _startPos_y < -_distanceToClean || _nextPos_x - _startPos_x < -_distanceToClean || _nextPos_x - _startPos_x > _distanceToClean)
                {
                    _startCleaning = false;
                    _countOftry--;
                    _nextPos_x = _startPos_x;
                    _nextPos_y = _startPos_y;
                    a -= _alphaCleaningDelta;
                    _color = new Color32(r, g, b, a);
                    _curentSprite.color = _color;
                    particle.Play();

                    if (!OBTAVEL.Audio.AudioControllerBase.IsSoundPlaying("CleanToothSound"))
                    {
                        OBTAVEL.Audio.AudioControllerBase.PlayVoice("CleanToothSound");
                    }
               }
            }

            // This check runs on every stay update while the head is inside, not only right after
            // a stroke.
            if(_countOftry <= 0)
            {
                var _garbage = GetComponent<Garbage>();
                var _tooth = _garbage.AttachedTooth;
                
                AudioController.PlaySound("CleanToothSound", StreamGroup.FX, 1f);
                _tooth.RemoveGarbage(_garbage.GarbageType);
            }
        }

    }
}
