/*
 * Drives the probe instrument. It turns drag callbacks from BaseInstrument into onProbeStart and
 * onProbeEnd events and tracks whether a drag is under way. It also decides from the mouth
 * statistics whether the probe is still needed. Activation puts the object on layer 10 so it can
 * be touched, and deactivation puts it back on layer 0. The ProbesHead gets this probe at
 * initialization so it can read the probe's treatment state.
 */
using System;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;
using Random = UnityEngine.Random;

public class Probe : BaseInstrument 
{
    [SerializeField] private ProbesHead _probeHead;

    public bool IsDraggingNow { get; private set; }
    public bool IsProbeNecessary { get; private set; }

    #region Basement

    protected override void Initialization()
    {
        _touchOffset = -0.7f;
        // The head reads _probe in its trigger handlers, so it must be given the probe before any
        // collision happens.
        _probeHead.InitProbeHead(this);
    }

    protected override void OnActivate()
    {
        SetTouchableLayer();
        StartTutorial();
    }

    protected override void OnDeactivate()
    {
        SetUntouchableLayer();
        AudioController.PlaySound("TreatmentEnd", StreamGroup.FX, 1f);
    }
    
    protected override void OnDragBegin()
    {
        if (onProbeStart != null)
        {
            onProbeStart();
        }

        ShowHelper();
    }
    
    protected override void OnDrag()
    {
        // This is set on each drag update and not in OnDragBegin, so IsDraggingNow stays false
        // until the first update. OnDragEnd clears it after raising onProbeEnd.
        IsDraggingNow = true;
    }

    protected override void OnDragEnd()
    {
        if (onProbeEnd != null)
        {
            onProbeEnd();
        }
        IsDraggingNow = false;
    }

    #endregion

    #region Events

    public delegate void OnProbeStart();
    public event OnProbeStart onProbeStart;

    public delegate void OnProbeEnd();
    public event OnProbeEnd onProbeEnd;

    #endregion
    
    public void ShowHelper()
    {
        if (OnHelperCall != null)
        {
            OnHelperCall(TypeOfInstrument);
        }
    }
    
    public void SetUntouchableLayer()
    {
        gameObject.layer = 0;
    }

    public void SetTouchableLayer()
    {
        gameObject.layer = 10; 
    }
    
    void StartTutorial()
    {
        if(!AudioControllerBase.IsSoundPlaying("r-33"))
            AudioControllerBase.Play("r-22").Group(StreamGroup.VOICE).Start();
    }

    public Tween SetProbeToPos(Vector3 posToSet)
    {
        // The probe's pivot is offset so that the head, not the pivot, lands on the target. For
        // example, a probe at (0, 0) with its head at (0, -1) gives a deviation of (0, 1). A
        // target of (2, 2) then moves the probe to (2, 3), which puts the head on (2, 2).
        var headDeviation = transform.position - _probeHead.transform.position;
        var finalPos = posToSet + headDeviation;
             
        // onProbeEnd fires 1.5 s after the call whatever the 0.3 s move does. The delayed call
        // isn't part of the returned tween, so killing that tween doesn't cancel it.
        DOVirtual.DelayedCall(1.5f, delegate()
        {
            if (onProbeEnd != null)
            {
                onProbeEnd();
            }
        });
        
        return transform.DOMove(finalPos, 0.3f).SetEase(Ease.Linear);
    }

    public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
    {
        // The probe has work while any tooth has garbage or scurf. This reads the stored
        // _currentMouthStatistic.
        bool isNessesery = _currentMouthStatistic.GarbageTeeth.Count > 0 || _currentMouthStatistic.ScurfTeeth.Count > 0;

        if ( isNessesery)
        {
            // The probe can start only when no living bacteria remain, no saliva is in the mouth
            // and no water is needed. Otherwise it waits for those treatments first.
            if (_currentMouthStatistic.LivingBacteriums.Count == 0 && !_currentMouthStatistic.IsSalviaInMouth &&
                !_currentMouthStatistic.IsNeedWater)
            {
                UsingStateOfInstument = InstrumentState.AvaliableToWork;
            }
            else
            {
                UsingStateOfInstument = InstrumentState.WaitingPreviousTreatment;
            }
        }
        else
        {
            // With nothing left to clean, a probe that was never available keeps
            // NotAvaliableToWork, and any other state becomes TreatmentEnd.
            if (UsingStateOfInstument != InstrumentState.NotAvaliableToWork)
            {
                UsingStateOfInstument = InstrumentState.TreatmentEnd;
            }
            else
            {
                UsingStateOfInstument = InstrumentState.NotAvaliableToWork;
            }
        }

        IsProbeNecessary = UsingStateOfInstument == InstrumentState.AvaliableToWork ||
                           UsingStateOfInstument == InstrumentState.WaitingPreviousTreatment;
        return IsProbeNecessary;
    }
    
    public override void HideInstrument()
    {
        // The field is cleared at once, but the InstumentIsShown property is only set when the
        // tray has finished sliding.
        _instumentIsShown = false;
        _currentAlignmentAnchor.IsEmployed = false;
        if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
        {
            _currentAlignmentAnchor.UpdateAnchor();
        }

        // The tray snaps to the anchor's end position and then slides back to its start over 1 s.
        // A ZoomedHorizontal anchor is refreshed before the move, and its tray is deactivated when
        // the move completes.
        _instrumentTray.transform.position = _currentAlignmentAnchor.EndPos;
        _instrumentTray.transform.DOMove(_currentAlignmentAnchor.StartPos, 1f).SetEase(Ease.OutBack).OnComplete(delegate()
        {
            InstumentIsShown = false;
            
            if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
            {
                _instrumentTray.SetActive(false);
            }
        });
    }
}
