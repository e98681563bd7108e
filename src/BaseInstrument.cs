using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base for tools dragged from a tray onto the mouth and returned. InitInstrument must run before
/// any pointer event because it caches the collider, camera, start pose and mouth statistic.
/// </summary>
public abstract class BaseInstrument : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
{
    /// <summary>
    /// Сейчас используется?
    /// </summary>
    public TreatmentState TreatmentState { get; set; }

    /// <summary>
    /// Состояние работы инструмента
    /// </summary>
    public InstrumentState UsingStateOfInstument { get; protected set; }

    /// <summary>
    /// Включен?
    /// </summary>
    public bool Enabled { get; protected set; }

    /// <summary>
    /// Показан?
    /// </summary>
    public bool InstumentIsShown { get; protected set; }

    /// <summary>
    /// Приоритет инструмента с учётом его группы
    /// </summary>
    public int InstrumentPriority => _instrumentPriority;

    /// <summary>
    /// Текущее состояние рта
    /// </summary>
    public MouthStatistic CurrentMouthStatistic => _currentMouthStatistic;

    /// <summary>
    /// Группа, к которой приписывается инструмент
    /// </summary>
    public InstrumentsGroupType InstrumentGroup => _instrumentGroup;

    /// <summary>
    /// Тип инструмента
    /// </summary>
    public InstrumentType TypeOfInstrument => _instrumentType;

    /// <summary>
    /// Выравнивание инструмента
    /// </summary>
    public AlignmentType AlignmentOrientation => _alignmentOrientation;

    #region Events
    public Action<MouthStatisticType> OnTreatmentEnd;
    public Action<InstrumentType> OnHelperCall;
    #endregion

    #region Managed in inspector
    [SerializeField] protected int _instrumentPriority;
    [SerializeField] protected AlignmentType _alignmentOrientation;
    [SerializeField] protected InstrumentsGroupType _instrumentGroup;
    [SerializeField] protected InstrumentType _instrumentType;

    [SerializeField] protected GameObject _instrumentTray;
    [SerializeField] protected GameObject _disabledCover;
    [SerializeField] protected GameObject _shadow;
    #endregion

    #region Internal fields
    protected bool _instumentIsShown;
    protected bool _isOnTray;
    protected bool _isNecessary;
    protected bool _onRoadToTray;
    protected bool _isInstrumentDragable;

    protected float _speedOfReturn;
    protected float _touchOffset;

    protected Vector3 _startPosition;
    protected Vector3 _startScale;

    protected Vector3 _screenPoint;
    protected Vector3 _offset;

    protected Vector3 _cursorPoint;
    protected Vector3 _cursorPosition;

    protected Collider2D _collider;
    protected Quaternion _startRotation;

    protected AlignmentPoint _currentAlignmentAnchor;
    protected MouthStatistic _currentMouthStatistic;
    #endregion

    Rigidbody2D _rigidBody;
    Camera _camera;

    #region Abstract fields and methods
    public abstract void HideInstrument();

    public abstract bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType);

    protected abstract void Initialization();
    #endregion

    #region Public methods
    /// <summary>
    /// Инициализация инструмента
    /// </summary>
    /// <param name="mouthStatistic"></param>
    public void InitInstrument(MouthStatistic mouthStatistic)
    {
        // Return speed in world units per second. At speed 8, a 4-unit trip takes 0.5 s.
        _speedOfReturn = 8;
        _currentMouthStatistic = mouthStatistic;
        _isInstrumentDragable = true;
        if (_disabledCover != null)
        {
            DisabledCover _cover = _disabledCover.GetComponent<DisabledCover>();
            if (_cover != null)
                _cover.InitDisableCover(this);
        }

        _collider = GetComponent<Collider2D>();

        _startPosition = transform.localPosition;
        _startRotation = transform.rotation;
        _startScale = transform.localScale;
        _isOnTray = true;

        _camera = Camera.main;

        // Subclass Initialization runs before the rigidbody lookup so it can clear
        // _isInstrumentDragable. A non-draggable tool keeps _rigidBody null, and OnDrag returns
        // before using it.
        Initialization();

        if (_isInstrumentDragable)
            _rigidBody = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Зажатие на инструмент
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        // Presses on a disabled or returning tool are ignored. The "r-20" sound plays only when it
        // is not already playing, so repeated taps do not stack it.
        if (TreatmentState == TreatmentState.Disabled || _onRoadToTray)
        {
            if (_currentMouthStatistic.IsSalviaInMouth)
            {
                if (!OBTAVEL.Audio.AudioControllerBase.IsSoundPlaying("r-20"))
                    OBTAVEL.AudioController.PlaySound("r-20", OBTAVEL.StreamGroup.FX);
            }

            return;
        }

        if (_isInstrumentDragable)
        {
            // Adding 0 leaves the sorting order unchanged and only moves the sprites to the "God"
            // layer while held. They go back to "Instruments" when the tool lands on the tray.
            ChangeChildrensSpriteSettings(0, "God");

            TreatmentState = TreatmentState.Moving;
            if (_shadow != null)
                _shadow.SetActive(false);

            _screenPoint = _camera.WorldToScreenPoint(transform.position);
            // This offset keeps the grabbed point under the finger instead of snapping the pivot
            // to the cursor.
            _offset = transform.position - _camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
        }

        OnDragBegin();
    }

    /// <summary>
    /// Перетаскивание инструмента
    /// </summary>
    /// <param name="eventData"></param>
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (!_isInstrumentDragable)
            return;

        if (TreatmentState == TreatmentState.Disabled || _onRoadToTray)
            return;

        // Any drag marks the tool as off the tray, which ReturnInstrumentToTray requires before it
        // will move it.
        _isOnTray = false;

        if (TreatmentState == TreatmentState.Moving)
        {
            _cursorPoint.Set(Input.mousePosition.x, Input.mousePosition.y, 0);
            _cursorPosition = _camera.ScreenToWorldPoint(_cursorPoint) + _offset;
            // The rigidbody position is set rather than the transform. _touchOffset shifts only x.
            _rigidBody.position = new Vector3(_cursorPosition.x + _touchOffset, _cursorPosition.y, 0);
        }

        OnDrag();
    }

    /// <summary>
    /// Отпускание зажатия на инструменте
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {
        // A tool in the Treating state is not sent back on release. Subclasses may widen this
        // condition.
        if (TouchEndForceBreakCondition())
            return;

        OnDragEnd();

        // Only a drop on the mouth leaves the tool in place. Any other release restores its
        // rotation and sends it back.
        if (TreatmentState != TreatmentState.OnMouth)
        {
            transform.rotation = _startRotation;
            TreatmentState = TreatmentState.AtStart;
            if (!_onRoadToTray)
                ReturnInstrumentToTray();
        }
    }

    /// <summary>
    /// Условия, при которых TouchEnd сразу завершается
    /// </summary>
    /// <returns></returns>
    protected virtual bool TouchEndForceBreakCondition()
    {
        return !_isInstrumentDragable || TreatmentState == TreatmentState.Disabled || TreatmentState == TreatmentState.Treating || _onRoadToTray;
    }

    /// <summary>
    /// Возвращение инструмента обратно на стол с инструментами
    /// </summary>
    /// <param name="onReturnToTray"></param>
    public void ReturnInstrumentToTray(Action onReturnToTray = null)
    {
        // The state is reset to AtStart even when the guard below returns early.
        TreatmentState = TreatmentState.AtStart;

        // Repeated calls are harmless, but when the tool is already travelling or resting,
        // onReturnToTray is not invoked. A tool let go on its tray gets its shadow and layer back.
        if (_onRoadToTray || _isOnTray)
        {
            if (_isOnTray)
            {
                if (_shadow != null)
                    _shadow.SetActive(true);
                ChangeChildrensSpriteSettings(0, "Instruments");
            }
            return;
        }

        OnStartReturnToTray();

        _onRoadToTray = true;
        // The collider stays off during travel, so the tool cannot be grabbed mid-flight.
        _collider.enabled = false;

        Vector3 _globalPosition = transform.position;
        Vector3 _localPositionToGlobal = transform.parent.TransformPoint(_startPosition);

        // Duration is distance divided by _speedOfReturn, so the travel speed stays constant
        // whatever the distance.
        float _movingDuration = GetMovingDuration(_globalPosition, _localPositionToGlobal, _speedOfReturn);

        transform.DOLocalMove(_startPosition, _movingDuration).SetEase(Ease.Linear).OnComplete(() =>
        {
            _isOnTray = true;
            _onRoadToTray = false;
            transform.rotation = _startRotation;

            if (_shadow != null)
                _shadow.SetActive(true);

            _collider.enabled = true;

            ChangeChildrensSpriteSettings(0, "Instruments");

            if (onReturnToTray != null)
                onReturnToTray();

            OnEndReturnToTray();

            // The final state is AtStart regardless of what the callbacks above set.
            TreatmentState = TreatmentState.AtStart;
        });

        // Scale is restored over a fixed 1 s, independent of the move duration.
        transform.DOScale(_startScale, 1);
    }

    /// <summary>
    /// Получить время перемещения
    /// </summary>
    /// <param name="startPosition"></param>
    /// <param name="endPosition"></param>
    /// <param name="movingSpeed"></param>
    /// <returns></returns>
    private float GetMovingDuration(Vector2 startPosition, Vector2 endPosition, float movingSpeed)
    {
        // The Vector2 parameters drop z, so depth differences do not lengthen the trip.
        float _movingDistance = Vector3.Distance(startPosition, endPosition);
        return _movingDistance / movingSpeed;
    }

    /// <summary>
    /// Изменяет сортировку спрайтов
    /// </summary>
    /// <param name="valueToChange"></param>
    /// <param name="layerName"></param>
    private void ChangeChildrensSpriteSettings(int valueToChange, string layerName = "")
    {
        SpriteRenderer[] _spriteRanderers = transform.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < _spriteRanderers.Length; i++)
        {
            _spriteRanderers[i].sortingOrder = _spriteRanderers[i].sortingOrder + valueToChange;
            // An empty layer name leaves the sorting layer untouched and only shifts the order.
            if (layerName != string.Empty)
                _spriteRanderers[i].sortingLayerName = layerName;
        }
    }

    /// <summary>
    /// Показывает заглушку, при неактивном состоянии инструмента
    /// </summary>
    private void ShowDisabledCover()
    {
        // The cover is shown only when no teeth need sealing.
        if (_currentMouthStatistic.SealNecessityTeeth.Count == 0)
        {
            gameObject.layer = LayerMask.NameToLayer("Default");
            if (_disabledCover != null)
                _disabledCover.SetActive(true);

            _collider.enabled = false;
        }
    }

    /// <summary>
    /// Показ инструмента
    /// </summary>
    /// <param name="anchorToShow"></param>
    public virtual void ShowInstrument(AlignmentPoint anchorToShow)
    {
        _instumentIsShown = true;
        _currentAlignmentAnchor = anchorToShow;

        // Zoomed anchors recompute their start and end points before use.
        if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal || _currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoommedVertical)
            _currentAlignmentAnchor.UpdateAnchor();

        // The tray jumps to the anchor start so every slide begins from the same spot.
        _instrumentTray.transform.position = _currentAlignmentAnchor.StartPos;

        OnShowStart();

        _instrumentTray.transform.DOMove(_currentAlignmentAnchor.EndPos, 1.5f).SetEase(Ease.InOutExpo).OnComplete(() =>
                                                                                                                   {
                                                                                                                       OnShowEnd();
                                                                                                                   });

        // The _instumentIsShown field and the InstumentIsShown property are separate values. Both
        // are set here.
        InstumentIsShown = true;
    }

    /// <summary>
    /// Проверка необходимости инструмента
    /// </summary>
    /// <param name="statisticsToCheck"></param>
    /// <returns></returns>
    public virtual bool CheckInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
    {
        _currentMouthStatistic = statisticsToCheck;

        _isNecessary = IsInstrumentNecessary(_currentMouthStatistic, instrumetnGroupType);
        // An instrument is enabled only when it is necessary, available and currently off. An
        // enabled one that is unneeded or unavailable is disabled, after flying back to the tray
        // if it is out.
        if (_isNecessary && UsingStateOfInstument == InstrumentState.AvaliableToWork && !Enabled)
            SetInsrumentEnableState(true);
        else if (!_isNecessary || UsingStateOfInstument != InstrumentState.AvaliableToWork)
            if (Enabled)
                if (_isOnTray)
                    SetInsrumentEnableState(false);
                else
                    ReturnInstrumentToTray(() => { SetInsrumentEnableState(false); });

        return _isNecessary;
    }
    #endregion

    #region Shared by the instruments
    /// <summary>
    /// The usual necessity rule: with something to treat, available once ready and waiting before;
    /// with nothing left it ends, unless it is already not available.
    /// </summary>
    protected bool SetNecessity(bool isSomethingToTreat, bool isReady)
    {
        if (isSomethingToTreat)
            UsingStateOfInstument = isReady ? InstrumentState.AvaliableToWork : InstrumentState.WaitingPreviousTreatment;
        else if (UsingStateOfInstument != InstrumentState.NotAvaliableToWork)
            UsingStateOfInstument = InstrumentState.TreatmentEnd;

        return UsingStateOfInstument == InstrumentState.AvaliableToWork || UsingStateOfInstument == InstrumentState.WaitingPreviousTreatment;
    }

    /// <summary>
    /// The drill's hide: frees the anchor, snaps the tray to EndPos and slides it to StartPos over
    /// one second. A zoomed horizontal anchor is refreshed first, and its tray deactivated at the end.
    /// </summary>
    protected void SlideTrayAway()
    {
        _instumentIsShown = false;
        _currentAlignmentAnchor.IsEmployed = false;

        if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
            _currentAlignmentAnchor.UpdateAnchor();

        _instrumentTray.transform.position = _currentAlignmentAnchor.EndPos;

        _instrumentTray.transform.DOMove(_currentAlignmentAnchor.StartPos, 1f).SetEase(Ease.InBack).OnComplete(() =>
        {
            InstumentIsShown = false;
            if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
                _instrumentTray.SetActive(false);
        });
    }

    /// <summary>
    /// Asks the mouth to point at what this instrument treats.
    /// </summary>
    protected void CallHelper()
    {
        if (OnHelperCall != null)
            OnHelperCall(TypeOfInstrument);
    }

    /// <summary>
    /// The tutorial voice on activation, cutting off the voice before it.
    /// </summary>
    protected void SpeakTutorial(string voice)
    {
        OBTAVEL.AudioController.Release(OBTAVEL.StreamGroup.VOICE);
        OBTAVEL.AudioController.PlayVoice(voice);
    }
    #endregion
    #region Virtual methods
    /// <summary>
    /// Установка активности инструмента
    /// </summary>
    /// <param name="enableState"></param>
    protected virtual void SetInsrumentEnableState(bool enableState)
    {
        // The collider and cover always switch together. The Disabled state makes the pointer
        // handlers ignore input.
        if (enableState)
        {
            Enabled = true;
            TreatmentState = TreatmentState.AtStart;
            _collider.enabled = true;

            if (_disabledCover != null)
                _disabledCover.SetActive(false);

            OnActivate();
        }
        else
        {
            TreatmentState = TreatmentState.Disabled;
            Enabled = false;

            if (_disabledCover != null)
                _disabledCover.SetActive(true);

            _collider.enabled = false;
            OnDeactivate();
        }
    }

    /// <summary>
    /// Действие при старте показа инструмента
    /// </summary>
    protected virtual void OnShowStart()
    {

    }

    /// <summary>
    /// Действие при конце показа инструмента
    /// </summary>
    protected virtual void OnShowEnd()
    {

    }

    /// <summary>
    /// Действие при активации инструмента
    /// </summary>
    protected virtual void OnActivate()
    {

    }

    /// <summary>
    /// Действие при деактивации инструмента
    /// </summary>
    protected virtual void OnDeactivate()
    {

    }

    /// <summary>
    /// Действие при начале перетаскивания инструмента
    /// </summary>
    protected virtual void OnDragBegin()
    {

    }

    /// <summary>
    /// Действие при перетаскивании инструмента
    /// </summary>
    protected virtual void OnDrag()
    {

    }

    /// <summary>
    /// Действие при завершении перетаскивания инструмента
    /// </summary>
    protected virtual void OnDragEnd()
    {

    }

    /// <summary>
    /// Действие во время возвращения инструмента в стол с инструментами
    /// </summary>
    protected virtual void OnStartReturnToTray()
    {

    }

    /// <summary>
    /// Действие после окончания возвращения инструмента в стол с инструментами
    /// </summary>
    protected virtual void OnEndReturnToTray()
    {

    }
    #endregion
}
