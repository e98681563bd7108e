/*
 * Gives the toothbrush instrument its head and treater parts, plays a voice clip when activated
 * and stops the head's bubbles when it starts back to the tray. It also turns the stored mouth
 * statistics into an instrument state and animates the tray out on hide.
 */
using System;
using OBTAVEL;
using DG.Tweening;
using UnityEngine;

public class Toothbtrush : BaseInstrument
{
    [SerializeField] private ToothbrushHead _toothBrushHead;
    [SerializeField] private BrushTreater _brushTreater;

    protected override void Initialization()
    {
        _touchOffset = -0.7f;
        // Each part gets a reference back to this instrument during initialization.
        _toothBrushHead.InitToothBrushHead(this);
        _brushTreater.InitBrushTreater(this);
    }

    protected override void OnActivate()
    {
        StartTutorial();
    }

    protected override void OnStartReturnToTray()
    {
        _toothBrushHead.StopBubblesEffect();
    }

    #region Voice

    private void StartTutorial()
    {
        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlayVoice("r-29", 1f, false);
    }

    #endregion

    #region Instrument Logic

    public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
    {
        // Yellow teeth make the brush relevant, but it is ready only once bacteria, saliva, water
        // need, garbage and scurf are all cleared; otherwise it waits. Example: three yellow teeth
        // and one scurf tooth give WaitingPreviousTreatment, and the method returns true.
        if (_currentMouthStatistic.YellowTeeth.Count > 0)
        {
            if ((_currentMouthStatistic.LivingBacteriums.Count <= 0) &&
                (_currentMouthStatistic.IsSalviaInMouth == false) &&
                (_currentMouthStatistic.IsNeedWater == false) &&
                (_currentMouthStatistic.GarbageTeeth.Count <= 0) &&
                (_currentMouthStatistic.ScurfTeeth.Count <= 0))
            {
                UsingStateOfInstument = InstrumentState.AvaliableToWork;
            }
            else
            {
                UsingStateOfInstument = InstrumentState.WaitingPreviousTreatment;
            }
        }
        else if ((UsingStateOfInstument == InstrumentState.AvaliableToWork) ||
                 (UsingStateOfInstument == InstrumentState.TreatmentEnd))
        {
            UsingStateOfInstument = InstrumentState.TreatmentEnd;
        }
        else
        {
            UsingStateOfInstument = InstrumentState.NotAvaliableToWork;
        }

        // Waiting counts as needed just like ready, while finished and unavailable return false.
        return (UsingStateOfInstument == InstrumentState.AvaliableToWork) ||
               (UsingStateOfInstument == InstrumentState.WaitingPreviousTreatment);
    }

    #endregion

    #region Animation Methods

    public override void HideInstrument()
    {
        // The anchor is freed, and a zoomed horizontal anchor is recomputed before its positions
        // are read. The tray then snaps to EndPos and eases to StartPos over one second, and it is
        // deactivated at the end only for zoomed horizontal anchors.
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
