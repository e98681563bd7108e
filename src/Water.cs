/*
 * Pairs the water instrument with a head that rinses while it touches the tooth area. Dragging
 * enables the head's collider, and releasing disables it and stops the stream and sound. While the
 * trigger overlaps an object named ToothEdjectPolygon, time fills an indicator, and after five
 * seconds the head raises OnWaterDamp once. The instrument answers with an end sound and a water
 * treatment end.
 */
using System;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

public class Water : BaseInstrument
{
    [SerializeField] private WaterHead _waterHead;

    protected override void Initialization()
    {
        _waterHead.InitWaterHead();
        // The head has to be initialised before any drag, because enabling and disabling it use
        // the collider fetched there.
        _waterHead.OnWaterDamp += WaterDampHolder;
    }

    protected override void OnActivate()
    {
        TutotialSpeech();
    }

    protected override void OnDragBegin()
    {
        _waterHead.EnableWaterHead();
    }

    protected override void OnDragEnd()
    {
        _waterHead.DisableWaterHead();
    }

    protected override void OnStartReturnToTray()
    {
        _waterHead.StopWaterParticle();
    }

    #region Voice

    private void TutotialSpeech()
    {
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlayVoice("r-44", 1f, false);
    }

    #endregion

    #region Event Holders

    private void WaterDampHolder()
    {
        AudioController.PlaySound("TreatmentEnd", StreamGroup.FX);

        // This runs once the head has counted five seconds of overlap.
        OnTreatmentEnd?.Invoke(MouthStatisticType.Water);
    }

    #endregion

    #region Instrument Logic

    public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
    {
        // Unlike the brush, a state other than ready or finished is left unchanged when water is
        // no longer needed. Example: water needed with saliva present gives
        // WaitingPreviousTreatment and returns true, and a ready instrument whose water need
        // clears becomes TreatmentEnd and returns false.
        if (_currentMouthStatistic.IsNeedWater)
        {
            if (_currentMouthStatistic.IsSalviaInMouth){
                UsingStateOfInstument = InstrumentState.WaitingPreviousTreatment;
            }
            else
            {
                UsingStateOfInstument = InstrumentState.AvaliableToWork;
            }
        }
        else if (UsingStateOfInstument == InstrumentState.AvaliableToWork || UsingStateOfInstument == InstrumentState.TreatmentEnd)
        {
           UsingStateOfInstument = InstrumentState.TreatmentEnd;
        }

        return ((UsingStateOfInstument == InstrumentState.AvaliableToWork)||
                (UsingStateOfInstument == InstrumentState.WaitingPreviousTreatment));
    }

    #endregion

    #region Animation Methods

    /// <summary>
    /// This is the same hide sequence as the brush: free the anchor, refresh a zoomed horizontal
    /// anchor, snap to EndPos and ease to StartPos.
    /// </summary>
    public override void HideInstrument() {
        _instumentIsShown = false;
        _currentAlignmentAnchor.IsEmployed = false;
        if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
        {
            _currentAlignmentAnchor.UpdateAnchor();
        }
        _instrumentTray.transform.position = _currentAlignmentAnchor.EndPos;
        _instrumentTray.transform.DOMove(_currentAlignmentAnchor.StartPos, 1).SetEase(Ease.InOutBack).OnComplete(() =>
        {
            InstumentIsShown = false;
            if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
            {
                _instrumentTray.SetActive(false);
            }
        });
    }

    #endregion

}

public class WaterHead : MonoBehaviour
{
    [SerializeField] private ParticleSystem WaterStream;

    [SerializeField] private UnityEngine.UI.Image Indicator2;
    [SerializeField] private Transform _indicatorAnchor;

	/// <summary>
	/// Seconds of overlap so far. The value only ever grows, so progress carries over across exits
	/// and drags.
	/// </summary>
	private float _dampingAmount;
    private bool _soundStarted;
    /// <summary>
    /// Set once five seconds are reached and never cleared in this class, so OnWaterDamp fires at
    /// most once per head.
    /// </summary>
    private bool _hasDamped;
    private bool _canTreat;
    private bool _isTreating;
    private Collider2D _collider;

    public System.Action OnWaterDamp;

    public void InitWaterHead()
    {
        // Looked up as a BoxCollider2D and kept for the enable and disable calls.
        _collider = GetComponent<BoxCollider2D>();
    }

    public void EnableWaterHead()
    {
        _collider.enabled = true;
        _canTreat = true;
    }

    public void StopWaterParticle()
    {
        WaterStream.Stop();
    }

    public void DisableWaterHead()
    {
		// Resets what the trigger callbacks set, so the next entry starts the stream and looping
		// sound again.
		_soundStarted = false;
        if (AudioController.IsSoundPlaying("Ополаскиваем полость рта"))
        {
            AudioController.StopSound("Ополаскиваем полость рта");
        }

        _collider.enabled = false;
        _canTreat = false;
        _isTreating = false;
        Indicator2.enabled = false;
        WaterStream.Stop();
    }

    private void Update()
    {
        if (_isTreating)
        {

            WaterDamping();
        }
    }

    private void WaterDamping()
    {
        if (_hasDamped) return;

        _dampingAmount += Time.deltaTime;
        // The fill grows linearly over five seconds, so 2.5 s of overlap gives 0.5, and the
        // indicator follows the anchor every frame.
        Indicator2.fillAmount = _dampingAmount / 5f;
        Indicator2.transform.position = _indicatorAnchor.position;
        if (_dampingAmount > 5f)
        {
            _hasDamped = true;
            Indicator2.enabled = false;
            OnWaterDamp?.Invoke(); 

        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The stream and looping sound start only if they are not already running, and
        // _soundStarted is cleared on exit and on disable.
        if (_canTreat && other.name == "ToothEdjectPolygon")
        {
            if (!_soundStarted)
            {
                WaterStream.Play();
                _soundStarted = true;
                AudioController.PlaySound("Ополаскиваем полость рта", StreamGroup.FX, 1f, true);
            }

            _isTreating = true;
            Indicator2.enabled = true;
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (_canTreat && other.name == "ToothEdjectPolygon")
        {
            _isTreating = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Exit does not check _canTreat, so leaving the polygon always stops the stream, hides the
        // indicator and pauses the count.
        if (other.name == "ToothEdjectPolygon")
        {
            WaterStream.Stop();
            Indicator2.enabled = false;
            _isTreating = false;
            _soundStarted = false;
            AudioController.StopSound("Ополаскиваем полость рта");
        }
    }
}
