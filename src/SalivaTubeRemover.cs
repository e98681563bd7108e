/*
 * Drives the tray instrument that starts removing the saliva tube, and it can't be dragged itself.
 * When its tray finishes showing, it passes the tube its tray and switches the tube into ejection
 * mode. It then pulses a helper over the tube on the tray. The helper stops when the tube raises
 * OnHelperKilled, which this subscribes to at initialization.
 */
using DG.Tweening;
using UnityEngine;

public class SalivaTubeRemover : BaseInstrument
{
    [SerializeField] private SalivaTube _salivaTube;
    [SerializeField] private SpriteRenderer _tubeOnTrayHelper;
    [SerializeField] private float _targetHelperScale;
    private Vector3 _startIndicatorScale;

    #region Basement

    protected override void Initialization()
    {
        _isInstrumentDragable = false;
        _startIndicatorScale = _tubeOnTrayHelper.transform.localScale;
        // The subscription is made once here and never removed, so each OnHelperKilled from the
        // tube stops this helper.
        _salivaTube.OnHelperKilled += StopEdjectionHelper;
    }

    protected override void OnShowEnd()
    {
        EnableSalivaTubeRemoving();
        EdjectionHelperShowing();
    }
    
    #endregion

    private void EnableSalivaTubeRemoving()
    {
        _salivaTube.AllowEdjecting(_instrumentTray.transform);
    }

    public void EdjectionHelperShowing()
    {
        _tubeOnTrayHelper.gameObject.SetActive(true);
        // The scale is re-read on each call, and StopEdjectionHelper restores it when it kills the
        // pulse.
        _startIndicatorScale = _tubeOnTrayHelper.transform.localScale;
        
        _tubeOnTrayHelper.transform.DOScale(_tubeOnTrayHelper.transform.localScale * _targetHelperScale, 0.5f)
            .SetEase(Ease.InBack).SetLoops(-1, LoopType.Yoyo).OnComplete(delegate()
            {
                _tubeOnTrayHelper.gameObject.SetActive(false);
                _tubeOnTrayHelper.transform.localScale = _startIndicatorScale;
            });
    }
    
    public void StopEdjectionHelper()
    {
        _tubeOnTrayHelper.transform.DOKill();
        _tubeOnTrayHelper.gameObject.SetActive(false);
        // The endless pulse is stopped, not finished, so its scale is put back here.
        _tubeOnTrayHelper.transform.localScale = _startIndicatorScale;
    }

    public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
    {
        // Both checks read the stored _currentMouthStatistic. Once AreAllDiseasesCaried is true,
        // the remover is available while the tube is still installed and reaches TreatmentEnd
        // after the tube has been taken out. Until then its state is kept.
        if (_currentMouthStatistic.AreAllDiseasesCaried && _salivaTube.WasInstalled)
        {
            UsingStateOfInstument = InstrumentState.AvaliableToWork;
        }

        if (_currentMouthStatistic.AreAllDiseasesCaried && !_salivaTube.WasInstalled)
        {
            UsingStateOfInstument = InstrumentState.TreatmentEnd;
        }
        
        return UsingStateOfInstument == InstrumentState.AvaliableToWork ||
               UsingStateOfInstument == InstrumentState.WaitingPreviousTreatment;
    }

    public override void HideInstrument()
    {
        _instumentIsShown = false;
        _currentAlignmentAnchor.IsEmployed = false;
        if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
        {
            _currentAlignmentAnchor.UpdateAnchor();
        }

        // The tray snaps to the anchor's end and slides back over 1 s. A ZoomedHorizontal anchor
        // is refreshed before the move, and its tray is deactivated after it.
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
