/*
 * Drives the nippers that pull out black teeth. During a drag, RotationController turns the tool
 * up or down, and NippersHead reports contact with a matching tooth to TouchToTooth, which snaps
 * the tool to the tooth's NippersTarget and switches the state to Treating. While treating,
 * ToothTreatingController moves the tool and the tooth together each time the pointer moves
 * further away from the jaw. This continues until the eject catcher raises OnToothEjected, and
 * EjectToothHolder then hides the tooth and frees the head. IsInstrumentNecessary and
 * HideInstrument handle availability and the tray slide.
 */
using OBTAVEL;
using OBTAVEL.Audio;
using DG.Tweening;
using UnityEngine;


public class Nippers : BaseInstrument
{

    #region Data Variables
    [SerializeField]
    private string _instrumentSpeech;

    [SerializeField]
    private NippersHead _nippersHead;
    [SerializeField]
    private EdjectPolygon _toothEjectCather;
    [SerializeField]
    private GameObject _rotationConntroller;

    private Tooth _treatedTooth;

    /// <summary>
    /// Screen pointer position at the last pull step; it starts at the contact position reported by
    /// NippersHead.
    /// </summary>
    public Vector2 _startPointerPos;
    Vector2 _currentPointerPos;

    /// <summary>
    /// Screen.height times dragMultiplier, fixed at start; for example 54 pixels on a 1080-pixel
    /// screen with the default 0.05.
    /// </summary>
    private float dragDistance;

    /// <summary>
    /// Set by RotationController and read by NippersHead, so the head accepts only teeth of the
    /// matching jaw.
    /// </summary>
    public bool IsInUpPlayZone { get; private set; }


    Vector3 cursorPoint;
    Vector3 cursorPosition;

    Vector3 screenPoint;
    Vector3 offset;

    Vector3 temp;

    float dragDirectionDistance;
    public float dragMultiplier = 0.05f;

    Vector3 firstTouchPosition;
    Vector3 lastTouchPosition;

    public Vector3 RotationUP;
    public Vector3 RotationDOWN;

    Direction direction = Direction.None;

    [SerializeField] private Transform _rotationAnchor;

    public event OnNippersStart onNippersStart;
    public event OnNippersEnd onNippersEnd;

    public event OnTouchToTooth onTouchToTooth;
    public event OnTouchEnd onTouchEnd;
    #endregion

    #region Unity Messages
    #endregion

    #region Custom Methods
    protected override void Initialization()
    {
        _touchOffset = -0.7f;
        dragDistance = Screen.height * dragMultiplier;
        _nippersHead.InitNippersHead(nippers: this);
        // Connects head contact and tooth ejection to the treatment steps below.
        _nippersHead.OnToothTouched += TouchToTooth;

        _toothEjectCather.OnToothEjected += EjectToothHolder;
    }

    private bool _canTreat = true;

    protected override void OnActivate()
    {
        // The tool uses layer 10 while active and Unity's Default layer 0 when deactivated.
        SetTachableLayer();
        StartTutorial();
    }

    protected override void OnDeactivate()
    {
        SetUntachableLayer();
    }

    protected override void OnDragBegin()
    {
        if (onNippersStart != null)
        {
            onNippersStart();
        }

        ShowHelper();
    }

    protected override void OnDrag()
    {
        RotationController();

        ToothTreatingController();
    }

    protected override void OnDragEnd()
    {
        ResetStartPosition();
    }

    protected override void OnEndReturnToTray()
    {
        _nippersHead.ResetNippersHead();
    }

    public void ShowHelper()
    {
        if (OnHelperCall != null)
        {
            OnHelperCall(TypeOfInstrument);
        }
    }

    private void StartTutorial()
    {
        AudioControllerBase.PlayVoice("r-27");
    }

    public void SetPosition(Vector2 positionToSet)
    {
        transform.position = new Vector3(positionToSet.x, positionToSet.y, transform.position.z);
    }

    public void SetUntachableLayer()
    {
        this.gameObject.layer = 0;
    }

    public void SetTachableLayer()
    {
        this.gameObject.layer = 10;
    }

    void TouchToTooth(Vector3 touchedPosition, Tooth touchedTooth)
    {
        // Entering Treating stops rotation changes and hands OnDrag over to
        // ToothTreatingController.
        TreatmentState = TreatmentState.Treating;

        _startPointerPos = touchedPosition;
        _treatedTooth = touchedTooth;

        // Snaps the tool onto the tooth's NippersTarget while keeping its own z.
        SetPosition(_treatedTooth.NippersTarget.position);
    }

    void EjectToothHolder()
    {
        AudioController.PlaySound("Вырываем зуб", StreamGroup.FX);

        // Leaving Treating ends the pull steps; React lets the head grab another tooth after 0.5
        // s.
        TreatmentState = TreatmentState.Moving;

        _nippersHead.React();

        _treatedTooth.HideAway();
    }

    /// <summary>
    /// Returns true when the drag cannot continue: dragging is locked, the state is Disabled, or
    /// the tool is on its way back to the tray.
    /// </summary>
    protected override bool TouchEndForceBreakCondition()
    {
        return (!_isInstrumentDragable || TreatmentState == TreatmentState.Disabled || _onRoadToTray);
    }

    private void RotationController()
    {
        if (TreatmentState != TreatmentState.OnMouth)
        {
            lastTouchPosition = Input.mousePosition;

            if (TreatmentState != TreatmentState.Treating && TreatmentState != TreatmentState.OnMouth)
            {
                if (Mathf.Abs(lastTouchPosition.y - firstTouchPosition.y) > dragDistance)
                {
                    // Unlike the drill, vertical travel here only triggers the check. Up or down
                    // is chosen by whether the tool sits at or above the height of
                    // _rotationConntroller, not by the drag direction.
                    if (transform.position.y - _rotationConntroller.transform.position.y >= 0)
                    {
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

                    // Resetting the baseline means the next check needs another dragDistance of
                    // vertical travel.
                    firstTouchPosition = Input.mousePosition;
                    lastTouchPosition = Input.mousePosition;
                }
                else
                {
                    // Sideways travel past the threshold only moves the baseline, so drift cannot
                    // build up into a check.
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
                // During treatment the baseline follows the pointer, so no rotation check builds
                // up.
                firstTouchPosition = Input.mousePosition;
                lastTouchPosition = Input.mousePosition;
            }
        }
    }

    private void ToothTreatingController()
    {
        if (TreatmentState == TreatmentState.Treating)
        {
            _currentPointerPos = Input.mousePosition;

            if (IsInUpPlayZone)
            {
                // On each frame that the pointer is below the last step, the tool and the tooth
                // move down 0.02 units, whatever the pointer distance. Example: with a start y of
                // 400, a pointer at 390 moves both and stores 390; going back to 395 does nothing
                // until the pointer drops below 390.
                if (_currentPointerPos.y < _startPointerPos.y)
                {
                    if (onTouchToTooth != null)
                    {
                        onTouchToTooth();
                    }

                    _startPointerPos = _currentPointerPos;

                    // z is set to 0 for both the tool and the tooth.
                    temp.Set(transform.position.x, transform.position.y - 0.02f, 0);
                    transform.position = temp;

                    temp.Set(_treatedTooth.transform.position.x, _treatedTooth.transform.position.y - 0.02f, 0);
                    _treatedTooth.transform.position = temp;
                }
            }
            else
            {
                // Mirror of the upper case: moving the pointer upward raises the tool and the
                // tooth by 0.02 units per step.
                if (_currentPointerPos.y > _startPointerPos.y)
                {
                    if (onTouchToTooth != null)
                    {
                        onTouchToTooth();
                    }

                    _startPointerPos = _currentPointerPos;

                    temp.Set(transform.position.x, transform.position.y + 0.02f, 0);
                    transform.position = temp;

                    temp.Set(_treatedTooth.transform.position.x, _treatedTooth.transform.position.y + 0.02f, 0);
                    _treatedTooth.transform.position = temp;
                }
            }
        }
    }

    private void ResetStartPosition()
    {
        // Clears the baseline and direction but, unlike the drill, keeps the current rotation and
        // state.
        if (TreatmentState != TreatmentState.OnMouth)
        {
            firstTouchPosition = Vector3.zero;
            lastTouchPosition = Vector3.zero;
            direction = Direction.None;
        }
    }
    #endregion

    #region NEW_REFACTOR
    public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
    {
        // With black teeth present, the nippers wait while any bad-gum tooth remains and can work
        // otherwise. Without black teeth the state becomes TreatmentEnd, or stays
        // NotAvaliableToWork if it already was.
        if (_currentMouthStatistic.BlackTeeth.Count > 0)
        {
            if (_currentMouthStatistic.BadGumTeeth.Count > 0)
            {
                UsingStateOfInstument = InstrumentState.WaitingPreviousTreatment;
            }
            else
            {
                UsingStateOfInstument = InstrumentState.AvaliableToWork;
            }
        }
        else if (UsingStateOfInstument != InstrumentState.NotAvaliableToWork)
        {
            UsingStateOfInstument = InstrumentState.TreatmentEnd;
        }
        else
        {
            UsingStateOfInstument = InstrumentState.NotAvaliableToWork;
        }

        // True exactly when black teeth remain.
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

        // The tray jumps to EndPos and eases back to StartPos over one second; zoomed horizontal
        // anchors are refreshed first, and the tray is deactivated at the end.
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

    #region Delegates
    /// <summary>
    /// Parameterless signatures for the nippers' events.
    /// </summary>
    public delegate void OnNippersStart();
    public delegate void OnNippersEnd();
    public delegate void OnTouchToTooth();
    public delegate void OnTouchEnd();
    #endregion
}
