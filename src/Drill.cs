/*
 * Drives a drilling instrument that removes caries when its head touches a decayed tooth. During a
 * drag, OnDrag turns the tool to RotationUP or RotationDOWN from vertical pointer travel.
 * DrillsHead then calls StartDrill on contact, which locks dragging, starts sounds and a shake
 * that is given the same duration as the tooth's caries removal, and sets the state back to Moving
 * when the shake completes. Ending the drag restores the start rotation and the AtStart state, and
 * DrillsHead ignores contacts in that state. IsInstrumentNecessary reports availability from the
 * mouth statistics, and HideInstrument slides the tray away.
 */
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;

public class Drill : BaseInstrument
    
{
    #region Variables Data
    [SerializeField] private string _instrumentSound;

    [SerializeField]
    private DrillsHead _drillsHead;
    #endregion

    #region Unity Data
    private float dragDistance;

    /// <summary>
    /// Set true after the last turn was upward and false after a downward one; it keeps its value
    /// between drags.
    /// </summary>
    public bool IsInUpPlayZone;

    float dragDirectionDistance;
    public float dragMultiplier = 0.05f;


    Vector3 firstTouchPosition;
    Vector3 lastTouchPosition;

    public Vector3 RotationUP;
    public Vector3 RotationDOWN;

    Direction direction = Direction.None;

    public bool DetectDirections = true;

    public bool CanPlaySound;

    private bool wasPlayed;
    #endregion

    /// <summary>
    /// Guards StartDrill against re-entry while the shake tween runs; it is cleared in that tween's
    /// completion.
    /// </summary>
    private bool _isDrilled;
    #region Unity Messages
    private bool _canTreat = true;
    #endregion

    #region Custom Methods
    protected override void Initialization()
    {
        _touchOffset = -0.7f;
        // Turn threshold in pixels, fixed at start: with a 1920-pixel screen and the default 0.05
        // multiplier it is 96, and later changes to dragMultiplier have no effect.
        dragDistance = Screen.height * dragMultiplier;
        _drillsHead.InitDrillHead(drill: this);
    }

    protected override void OnActivate()
    {
        TutorialSpeech();

    }
    
    protected override void OnDragBegin()
    {
        ShowHelper();
        SetTouchPosition();
    }

    protected override void OnDragEnd()
    {
        ResetTouchPosition();
    }

    protected override void OnEndReturnToTray()
    {
        StopDrillSounds();
    }

    private void TutorialSpeech()
    {
        _isInstrumentDragable = true;


        AudioController.Release(StreamGroup.VOICE);
        AudioController.PlayVoice("r-38");
    }

    public void ShowHelper()
    {
        if (OnHelperCall != null)
        {
            OnHelperCall(TypeOfInstrument);
        }
    }

    public void StartDrill(Tooth toothToDrill, float duration = 1.5f)
    {
        if (_isDrilled)
        {
            return;
        }
        _isDrilled = true;

        _isInstrumentDragable = false;

        _collider.enabled = false;

        Vibration.Vibrate(1400);

        // Stops any drill sounds first, then plays drill_low if it is not already playing;
        // PlayInstrumentSound below then adds the looping instrument sound on top.
        PlayLowDrill();

        TreatmentState = TreatmentState.Treating;

        // The shake below uses the same duration, so the tool keeps shaking for the time given to
        // the caries removal.
        toothToDrill.RemoveCaries(true, duration);

        PlayInstrumentSound();

        transform.DOShakePosition(duration, new Vector2(0.05f, 0.05f), 10, 90, false).OnComplete(() =>
        {
            StopDrillSounds();

            Vibration.Cancel();

            TreatmentState = TreatmentState.Moving;
            _isDrilled = false;
        });

    }

    public void PlayInstrumentSound()
    {
        AudioController.PlaySound(_instrumentSound, StreamGroup.FX,1, true);
    }


    System.Collections.IEnumerator Waiter(float secondsToWait, System.Action onWaitEnd)
    {
        yield return new WaitForSeconds(secondsToWait);

        if (onWaitEnd != null)
        {
            onWaitEnd();
        }
    }

    public void StopDrillSounds()
    {
        AudioController.Release(StreamGroup.FX);

        if (AudioControllerBase.IsSoundPlaying(_instrumentSound))
        {
            AudioControllerBase.StopSound(_instrumentSound);
        }
    }

    private void PlayLowDrill()
    {
        StopDrillSounds();

        if (!AudioControllerBase.IsSoundPlaying("drill_low"))
        {
            AudioController.PlaySound("drill_low", StreamGroup.FX);
        }
    }

    public void PlayIdleDrill()
    {
        StopDrillSounds();

        AudioController.PlaySound(_instrumentSound, StreamGroup.FX, 1, true);
    }

    void SetTouchPosition()
    {
        if (TreatmentState != TreatmentState.OnMouth)
        {
            firstTouchPosition = Input.mousePosition;
            lastTouchPosition = Input.mousePosition;
        }
    }

    protected override void OnDrag()
    {
        if (TreatmentState != TreatmentState.OnMouth)
        {
            lastTouchPosition = Input.mousePosition;

            // Turns are detected only outside treatment. While Treating, the baseline follows the
            // pointer instead, so movement made during treatment does not cause a turn afterwards.
            if (DetectDirections && TreatmentState != TreatmentState.Treating && TreatmentState != TreatmentState.OnMouth)
            {
                // Example with a threshold of 96: pressing at y 500 and dragging to y 620 gives
                // +120, so the tool turns up and the baseline moves to 620. Another turn then
                // needs a further 96 pixels of travel.
                if (Mathf.Abs(lastTouchPosition.y - firstTouchPosition.y) > dragDistance)
                {
                    if (lastTouchPosition.y - firstTouchPosition.y > 0)
                    {
                        // Rotation is applied only when the direction changes, so repeated steps
                        // in the same direction do not reset it.
                        if (direction != Direction.Up)
                        {
                            direction = Direction.Up;

                            transform.localRotation = Quaternion.Euler(RotationUP.x, RotationUP.y,
                                                          RotationUP.z);
                            IsInUpPlayZone = true;
                        }
                    }
                    else
                    {
                        if (direction != Direction.Down)
                        {
                            direction = Direction.Down;

                            transform.localRotation = Quaternion.Euler(RotationDOWN.x,
                                                          RotationDOWN.y, RotationDOWN.z);
                            IsInUpPlayZone = false;
                        }
                    }

                    firstTouchPosition = Input.mousePosition;
                    lastTouchPosition = Input.mousePosition;
                }
                else
                {
                    // Sideways travel past the threshold only moves the baseline, so slow diagonal
                    // drift cannot add up into a vertical turn.
                    if (Mathf.Abs(firstTouchPosition.x - lastTouchPosition.x) >
                        dragDistance)
                    {
                        firstTouchPosition = Input.mousePosition;
                        lastTouchPosition = Input.mousePosition;

                    }

                }

            }
            else if (TreatmentState == TreatmentState.Treating)
            {
                firstTouchPosition = Input.mousePosition;
                lastTouchPosition = Input.mousePosition;
            }
        }
    }

    /// <summary>
    /// Restoring AtStart also makes DrillsHead ignore triggers for as long as the state stays
    /// AtStart.
    /// </summary>
    private void ResetTouchPosition()
    {
        firstTouchPosition = Vector3.zero;
        lastTouchPosition = Vector3.zero;
        direction = Direction.None;
        transform.rotation = _startRotation;
        TreatmentState = TreatmentState.AtStart;
    }
    #endregion

    #region NEW_REFACTOR

    public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
    {
        // Caries teeth can be drilled only when no seal or light treatment is pending; otherwise
        // the drill waits. Without caries teeth the state becomes TreatmentEnd unless it is
        // NotAvaliableToWork.
        if (_currentMouthStatistic.CariesTeeth.Count > 0)
        {
            if (_currentMouthStatistic.SealNecessityTeeth.Count == 0 && _currentMouthStatistic.LightNecessityTeeth.Count == 0) 
            {
                UsingStateOfInstument = InstrumentState.AvaliableToWork;
            }
            else
            {
                UsingStateOfInstument = InstrumentState.WaitingPreviousTreatment;
            }          
        }
        else if (UsingStateOfInstument != InstrumentState.NotAvaliableToWork)
        {
            UsingStateOfInstument = InstrumentState.TreatmentEnd;
        }

        // True both when the drill can work now and when it is waiting for earlier treatment.
        return (UsingStateOfInstument == InstrumentState.AvaliableToWork || UsingStateOfInstument == InstrumentState.WaitingPreviousTreatment);
    }

    public override void HideInstrument()
    {
        _instumentIsShown = false;
        _currentAlignmentAnchor.IsEmployed = false;

        // Zoomed horizontal anchors are refreshed before their positions are read, and the tray is
        // deactivated after the slide.
        if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
        {
            _currentAlignmentAnchor.UpdateAnchor();
        }

        // The tray jumps to the anchor's EndPos and then eases back to StartPos over one second.
        _instrumentTray.transform.position = _currentAlignmentAnchor.EndPos;

        _instrumentTray.transform.DOMove(_currentAlignmentAnchor.StartPos, 1f).SetEase(Ease.InBack).OnComplete(() =>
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
