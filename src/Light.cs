/*
 * Drives a light instrument. While it is dragged, the Lighter sprite and the Treater collider are
 * on and a looping sound plays; LightHead, which receives this instance at start, handles contacts
 * with seals and teeth. Ending the drag or returning to the tray switches the light off.
 * ShowInstrumentHelper pulses a helper sprite, and IsInstrumentNecessary makes the tool available
 * only while light-needing teeth remain.
 */
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;

public class Light : BaseInstrument
{
    #region Data Variables
    [SerializeField]
    private SpriteRenderer _instrumentHelper;
    [SerializeField]
    private LightHead _lightHead;

    public SpriteRenderer Lighter;
    public PolygonCollider2D Treater;

    /// <summary>
    /// Width factor for the helper pulse: a helper at x scale 1 grows to 1.09 on each loop.
    /// </summary>
    private float _targetInstrumentScale = 1.09f;
    private Vector3 _startinstrumentScale;

    private Tween _instrumentHelperTween = null;

    public bool IsLighted { get; private set; }

    #endregion

    #region Unity Messages
    #endregion

    #region Custom Methods
    protected override void Initialization()
    {
        _lightHead.InitLightHead(this);
        // Saved so the helper can return to its original scale after a pulse, whether the pulse
        // finishes or is interrupted.
        _startinstrumentScale = _instrumentHelper.transform.localScale;
    }

    protected override void OnActivate()
    {    
        TutorialSpeech();
        SetDragable();
    }


    protected override void OnDragEnd()
    {
        TurnOffLight();
    }

    protected override void OnEndReturnToTray()
    {
        TurnOffLight();
    }

    void SetDragable()
    {
        IsLighted = false;
        _isInstrumentDragable = true;
    }

    private void TutorialSpeech()
    {
        // r-40 plays only when none of the three listed clips is playing, so it does not overlap
        // them.
        if (!AudioControllerBase.IsSoundPlaying("r-43") 
            && !AudioControllerBase.IsSoundPlaying("r-24") 
            && !AudioControllerBase.IsSoundPlaying("r-41"))
        {
            AudioControllerBase.PlayVoice("r-40");
        }       
    }

    /// <summary>
    /// Locks dragging, disables the collider and marks the state Treating, then shakes the tool for
    /// the given duration; the tooth itself is not changed here.
    /// </summary>
    public void StartLightBrokenTooth(Tooth toothToLight, float duration = 1.5f)
    {
        IsLighted = true;

        _isInstrumentDragable = false;

        _collider.enabled = false;

        TreatmentState = TreatmentState.Treating;

        transform.DOShakePosition(duration, new Vector2(0.05f, 0.05f), 3, 90);
    }

    protected override void OnDragBegin()
    {
        // This check stops a new drag from starting a second copy of the looping sound.
        if (!AudioControllerBase.IsSoundPlaying("Plombozaz"))
        {
            AudioController.PlaySound("Plombozaz",StreamGroup.FX,1,true);
        }

        Lighter.enabled = true;
        Treater.enabled = true;

        StopInstrumentHelper();

    }

    public void TurnOffLight()
    {
        if (AudioControllerBase.IsSoundPlaying("Plombozaz"))
        {
            AudioControllerBase.StopSound("Plombozaz");
        }

        Lighter.enabled = false;
        Treater.enabled = false;
    }

    public void ShowInstrumentHelper()
    {
        StopInstrumentHelper();

        _instrumentHelper.enabled = true;

        // Grows the X scale from its current value to 1.09 times that value over 0.5 s and
        // restarts five times, then hides the helper and restores the saved scale.
        _instrumentHelper.transform.DOScaleX(
            _instrumentHelper.transform.localScale.x * _targetInstrumentScale, 
            0.5f).SetLoops(5, LoopType.Restart).OnComplete(()=>
            {
                _instrumentHelper.enabled = false;
                _instrumentHelper.transform.localScale = _startinstrumentScale;
            });
    }

    void StopInstrumentHelper()
    {
        // DOKill stops the pulse without completing it, so its OnComplete does not run; the scale
        // and visibility are restored here instead.
        _instrumentHelper.transform.DOKill();
        _instrumentHelper.enabled = false;
        _instrumentHelper.transform.localScale = _startinstrumentScale;
    }

    public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
    {
        // Every branch sets the state, so the result is true exactly when light-needing teeth
        // remain; this method never sets WaitingPreviousTreatment.
        if (_currentMouthStatistic.LightNecessityTeeth.Count > 0)
        {
            UsingStateOfInstument = InstrumentState.AvaliableToWork;
        }
        else if (UsingStateOfInstument == InstrumentState.AvaliableToWork || UsingStateOfInstument == InstrumentState.TreatmentEnd)
        {
            UsingStateOfInstument = InstrumentState.TreatmentEnd;
        }
        else
        {
            UsingStateOfInstument = InstrumentState.NotAvaliableToWork;
        }

        return (UsingStateOfInstument == InstrumentState.AvaliableToWork || UsingStateOfInstument == InstrumentState.WaitingPreviousTreatment);
    }

    public override void HideInstrument()
    {
        _instumentIsShown = false;
        _currentAlignmentAnchor.IsEmployed = false;

        if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
        {
            _currentAlignmentAnchor.UpdateAnchor();
        }

        _instrumentTray.transform.position = _currentAlignmentAnchor.EndPos;

        _instrumentTray.transform.DOMove(_currentAlignmentAnchor.StartPos, 1f).SetEase(Ease.InBack).OnComplete(()=>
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
