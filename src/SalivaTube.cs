/*
 * Runs the saliva tube through two phases. In the first, a pulsing helper invites a drag; once the
 * tube comes within one unit of _placeInMouth, it locks, is re-sorted, tweens there and raises
 * OnTubeInstalled. In the second, SalivaTubeRemover calls AllowEdjecting, which makes the tube
 * draggable again with its own indicator. Dropping it then retargets it to _removeTray, and the
 * end of that return raises the Salvia treatment end and onTrubaEnd. While the tube is installed,
 * StopHelper raises OnHelperKilled so the remover can stop its tray helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SalivaTube : BaseInstrument
{
    [SerializeField] private float _installedScaleCoeficient;
    /// <summary>
    /// The scale is read at each drag start, so a drop that doesn't install the tube shrinks it
    /// back to its size when it was picked up.
    /// </summary>
    float _startScaleCoeficient;
    [SerializeField] private SpriteRenderer _tubeBack;
    [SerializeField] private SpriteRenderer _tubeFront;
    [SerializeField] private Transform _placeInMouth;
    [SerializeField] private float _movingSpeed;
    [SerializeField] private Transform _removeTray;

    [SerializeField] private SpriteRenderer _tubeEndHelper;
    [SerializeField] private SpriteRenderer _tubeBodyHelper;
    [SerializeField] private GameObject _placeInMouthHelper;

    public GameObject _instrumentHelper;
    public float _targetHelperScale;
    private Vector3 _startIndicatorScale;
    private Vector3 _startHelperScale;

    public SpriteRenderer IndicatorPart1;
    private Tween _indicatorTween;

    public bool WasInstalled { get; private set; }
    private bool _canTreat;

    /// <summary>
    /// Set only by AllowEdjecting. It switches HideSalivaTube and OnEndReturnToTray to their
    /// removal behaviour.
    /// </summary>
    private bool _secondMode;

    #region Basement

    public Action OnTubeInstalled;
    public Action OnHelperKilled;

    private Coroutine _injectionHelperCoroutine;
    private Tween _scaleTween;

    public delegate void OnTrubaEnd();
    public event OnTrubaEnd onTrubaEnd;

    protected override void Initialization()
    {
        _touchOffset = -0.7f;
        _startIndicatorScale = IndicatorPart1.transform.localScale;
        _startHelperScale = _instrumentHelper.transform.localScale;
    }
    
    protected override void OnDragBegin()
    {
        _startScaleCoeficient = transform.localScale.x;
        transform.DOKill();
        // In the second phase WasInstalled is still true, so picking up the tube here raises
        // OnHelperKilled.
        StopHelper();

        transform.DOScale(Vector3.one * _installedScaleCoeficient, 0.3f);
    }

    protected override void OnDragEnd()
    {
        // A tube that reached the mouth during this drag keeps its installed scale and state.
        if (TreatmentState == TreatmentState.OnMouth)
        {
            return;
        }
        
        transform.DOKill();
        transform.DOScale(Vector3.one * _startScaleCoeficient, 0.3f);

        HideSalivaTube();
    }

    protected override void OnDrag()
    {
        if (WasInstalled)
        {
            return;
        }
       
        // This is a squared distance, so the test against 1 means within one world unit. For
        // example, offsets of (0.6, 0.7) give 0.85 and install the tube.
        float distanceToMouth = (transform.position - _placeInMouth.position).sqrMagnitude;

        if (distanceToMouth < 1f && !_onRoadToTray)
        {
            WasInstalled = true;
            _canTreat = true;
            StopInjectionHelper();
            StopEdjectionHelper();

            TreatmentState = TreatmentState.OnMouth;
            // With the collider off, no further drags happen until AllowEdjecting turns it back
            // on. Reparenting to the grandparent stops the tube following its current parent.
            _collider.enabled = false;
            _tubeBack.sortingLayerName = "Default";
            _tubeBack.sortingOrder = 3;
            _tubeFront.sortingLayerName = "Instruments";
            _tubeFront.sortingOrder = -200;
            transform.parent = transform.parent.parent;

            MoveSalviaTube(_placeInMouth.position).OnComplete(() =>
            {
                if (OnTubeInstalled != null)
                {
                    OnTubeInstalled();
                }
            });
        }
    }

    protected override void OnEndReturnToTray()
    {
        // Only the removal phase finishes the treatment. A return to the tray in the first phase
        // does nothing here.
        if (_secondMode)
        {
            transform.parent = _removeTray.transform;
            if (OnTreatmentEnd != null)
            {
                OnTreatmentEnd(MouthStatisticType.Salvia);
            }

            if (onTrubaEnd != null)
            {
                onTrubaEnd();
            }
        }
    }
    
    protected override void OnShowEnd()
    {
        _injectionHelperCoroutine = StartCoroutine(StartInjectionHelper());
    }

    public void StopHelper()
    {
        if (WasInstalled)
        {
            if (OnHelperKilled != null)
            {
                OnHelperKilled();
            }
        }

        // A drag within the first second also ends the wait before the helpers show.
        if (_injectionHelperCoroutine != null)
            StopCoroutine(_injectionHelperCoroutine);
        StopInjectionHelper();
    }

    #endregion

    public void HideSalivaTube()
    {
        if (_secondMode)
        {
            // Clearing WasInstalled means later StopHelper calls raise OnHelperKilled no more. The
            // stored start position becomes _removeTray's.
            WasInstalled = false;
            _startPosition = _removeTray.position;
        }
    }

    private Tween MoveSalviaTube(Vector3 positionToMove)
    {
        float distanceToMove = Vector2.Distance(transform.position, positionToMove);
        // Time scales with distance, so the speed stays constant. For example, 3 units at a
        // _movingSpeed of 6 take 0.5 s.
        float timeToMove = distanceToMove / _movingSpeed;

        return transform.DOMove(positionToMove, timeToMove);
    }

    public void AllowEdjecting(Transform parentTray)
    {
        TreatmentState = TreatmentState.AtStart;
        transform.position = new Vector3(transform.position.x, transform.position.y, -0.5f);
        _startPosition = _instrumentTray.transform.position;
        _collider.enabled = true;
        _secondMode = true;
        
        EdjectionHelperShowing();
    }
    
    public IEnumerator StartInjectionHelper()
    {
        // The 1 s wait applies only before the tube has been installed. After that the helpers
        // show at once.
        if(!_canTreat)
            yield return new WaitForSeconds(1f);
        _placeInMouthHelper.SetActive(true);
        _instrumentHelper.SetActive(true);
        
        // Runs an endless yoyo between the current scale and that scale times _targetHelperScale,
        // taking one second each way.
        _instrumentHelper.transform.DOScale(_instrumentHelper.transform.localScale * _targetHelperScale, 1f)
            .SetLoops(-1, LoopType.Yoyo);
    }

    public void StopInjectionHelper()
    {
        _instrumentHelper.transform.DOKill();
        _instrumentHelper.SetActive(false);
        // The endless pulse is stopped, not finished, so its scale is put back here.
        _instrumentHelper.transform.localScale = _startHelperScale;
    }

    public void EdjectionHelperShowing()
    {
        StopInjectionHelper();
        StopEdjectionHelper();

        IndicatorPart1.gameObject.SetActive(true);
        
        // StopEdjectionHelper is what ends this endless half-second pulse and restores
        // _startIndicatorScale.
        IndicatorPart1.transform.DOScale(IndicatorPart1.transform.localScale * _targetHelperScale, 0.5f)
            .SetEase(Ease.InBack).SetLoops(-1, LoopType.Yoyo).OnComplete(delegate()
            {
                IndicatorPart1.gameObject.SetActive(false);
                IndicatorPart1.transform.localScale = _startIndicatorScale;
            });
    }

    public void StopEdjectionHelper()
    {
        // Stopping a pending StartInjectionHelper first keeps it from re-showing the mouth marker
        // that is hidden below.
        if (_injectionHelperCoroutine != null)
        {
            StopCoroutine(_injectionHelperCoroutine);
        }

        IndicatorPart1.transform.DOKill();
        IndicatorPart1.gameObject.SetActive(false);
        IndicatorPart1.transform.localScale = _startIndicatorScale;
        
        _placeInMouthHelper.SetActive(false);
    }
    
    public override bool CheckInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
    {
        _currentMouthStatistic = statisticsToCheck;
        // While the instrument isn't shown, it reports itself as needed without evaluating the
        // statistics or changing its enabled state.
        if (_instumentIsShown)
        {
            _isNecessary = IsInstrumentNecessary(_currentMouthStatistic, instrumetnGroupType);

            // The enabled state is set only when it differs from the result, so repeated checks
            // don't toggle it again.
            if ( _isNecessary && !Enabled)
            {
                SetInsrumentEnableState(true);
            }
            else if( !_isNecessary && Enabled)
            {
                SetInsrumentEnableState(false);
            }

            return _isNecessary;
        }

        return true;
    }
    
    public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
    {
        // Saliva in the mouth makes the tube available. Once the saliva is gone, an available tube
        // moves to TreatmentEnd, and any other state is kept.
        if (statisticsToCheck.IsSalviaInMouth)
        {
            UsingStateOfInstument = InstrumentState.AvaliableToWork;
        }

        if (!statisticsToCheck.IsSalviaInMouth && UsingStateOfInstument == InstrumentState.AvaliableToWork)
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

        // The tray snaps to the anchor's end and slides to its start over 1 s. A ZoomedHorizontal
        // anchor is refreshed before the move, and its tray is disabled after it.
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
