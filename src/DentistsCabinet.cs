/*
 * Runs one dental treatment session. Awake wires patient reactions to instrument events and
 * records the camera's starting pose. Start picks the next spawn task, has MouthConroller spawn
 * diseases, and builds the list of instruments those diseases require. The instruments are
 * bucketed into InstrumentGroup objects ordered by InstrumentsGroupType. Each mouth statistic
 * update goes to UpdateInstrumentGroups, which hides a finished group, shows the next unused one,
 * and zooms the camera onto a tooth for caries and broken-tooth groups. CheckEndOfTreatment
 * listens to the same updates and offers the finish button once brackets are installed.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using OBTAVEL.SceneManagement;
using OBTAVEL.Spine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

#endregion

public class DentistsCabinet : MonoBehaviour
{
  public int SwanTaskIndex;

  /// <summary>
  /// Speed in world units per second that GetFocusDuration divides by for pans and for the return
  /// to the start pose, so it must be positive.
  /// </summary>
  [SerializeField]
  private float _camFocusSpeed;

  [SerializeField]
  private AlignmentController _alignmentController;
  [SerializeField]
  private SpineController _patientAnimator;
  [SerializeField]
  private FinishButton _finishButton;
   [SerializeField]
   private Button _pauseButon;

  [Header("Instruments Napkins")]
  [SerializeField]
  private Drill _drill;

  [SerializeField]
  private Water _water;

  [SerializeField]
  private Light _carieslighter;
[SerializeField]
private Light _brokenTeethlighter;

  [SerializeField]
  private SealMaterial _sealMaterial;

  [SerializeField]
   private SealProbe _seaProbe;

  [SerializeField]
  private BrokenPartsPanel _brokenPartsPanel;

  [SerializeField]
  private Dandruff _dandruff;

  [SerializeField]
  private SalivaTube _salivaTube;

  [SerializeField]
  private SalivaTubeRemover _salviaTubeRemover;

  [SerializeField]
  private Probe _probe;

  [SerializeField]
  private Toothbtrush _toothBrush;
  [SerializeField]
  private Syringe _localAnasthesia;

  [SerializeField]
  private Syringe _globalAnesthesia;

  [SerializeField]
  private SprayEnabler _sprays;

  [SerializeField]
  private Nippers _nippers;

  [SerializeField]
  private ImplantsPanel _panelWithImplants;

  [SerializeField]
  private BraketsPanel _bracketsPanel;

  /// <summary>
  /// Both controllers are taken from this same GameObject in Awake, before Start uses them.
  /// </summary>
  private SpawnTasksController _tasksController;
  private MouthConroller _mouthController;

  /// <summary>
  /// Maps each disease kind to its count; SaveDiseasesList fills it only with kinds whose count is
  /// above zero.
  /// </summary>
  private Dictionary<Disease, int> SpawnedDesease;
  /// <summary>
  /// Instruments the spawned diseases require; rebuilt by InitNecessaryInstruments and grouped by
  /// SortInstrumentsToGroups.
  /// </summary>
  private List<BaseInstrument> _necessaryInstruments;
  private List<InstrumentGroup> _groupsOfInstruments;

  /// <summary>
  /// Set to true at the start of FocusOnTooth and to false by SetDefaultFocus; it decides between a
  /// full zoom, which also shrinks the orthographic size, and a pan-only move.
  /// </summary>
  private bool _isZoomed;
  /// <summary>
  /// Compared by reference, so the camera moves only when GetZoomTeeth returns a different tooth
  /// from the last one focused.
  /// </summary>
  private Tooth _currentZoomedTooth;

  /// <summary>
  /// Captured in Awake before any tween touches the camera; SetDefaultFocus tweens back to these
  /// values.
  /// </summary>
  private float _startFocusCamSize;
  private Vector3 _startFocusPos;

  #region MonoBehaviour messages

  private void Awake()
  {
    // Only one touch is reported at a time while in the cabinet.
    Input.multiTouchEnabled = false;

    _mouthController = GetComponent<MouthConroller>();
    _tasksController = GetComponent<SpawnTasksController>();

    // Must be ready before any group is shown, because ShowGroupCoroutine asks it for an anchor
    // for every instrument.
    _alignmentController.InitAligmentController();

    _startFocusCamSize = Camera.main.orthographicSize;
    _startFocusPos = Camera.main.transform.position;

    InitPatient();
  }

  private void Start()
  {
    // Runs after Awake, so the controllers and the patient wiring are already in place when
    // diseases are spawned.
    StartCabinetSound();
    _mouthController.StartSaliva();
    SpawnDiseases();
  }

  #endregion

  #region Class Logic

  /// <summary>
  /// Задает имя модели и соответствующие выражения для лиц
  /// </summary>
  private void InitPatient()
  {
    // Nippers cycle the face between Fear on start, Pain while touching a tooth and Fear again on
    // touch end; both syringes go from Fear to Pain when the injection starts.
    var currentChar = MainGameController.SelectedCharacter;

    _patientAnimator.SetFaceSkin(currentChar);

    _probe.onProbeStart += _patientAnimator.Fear;

    _localAnasthesia.onSyringeStart += _patientAnimator.Fear;

    _localAnasthesia.onInjectStart += _patientAnimator.Pain;

    _globalAnesthesia.onSyringeStart += _patientAnimator.Fear;

    _globalAnesthesia.onInjectStart += _patientAnimator.Pain;

    _nippers.onNippersStart += _patientAnimator.Fear;

    _nippers.onTouchToTooth += _patientAnimator.Pain;

    _nippers.onTouchEnd += _patientAnimator.Fear;
  }

  #region Diseases Spawn Logic

  /// <summary>
  /// Метод спавна болезней. Использует MouthConroller для размещения болезней по зубам.
  /// При этом в статистику болезней записываются полученные болезни. Select_level_content
  /// </summary>
  [ContextMenu("SpawnDiseases")]
  public void SpawnDiseases()
  {
    var level = ProgressManager.GetLevel();
    // The stored "Task" value cycles through tasks 0 to 6. For example, a stored 6 spawns task 6
    // and stores 7; in the next session 7 is above 6, so it resets and task 0 is spawned.
    if (!PlayerPrefs.HasKey("Task"))
    {
      PlayerPrefs.SetInt("Task", 0);
    }

    var taskNumber = PlayerPrefs.GetInt("Task");

    if (taskNumber > 6)
    {
      taskNumber = 0;
      PlayerPrefs.SetInt("Task", 0);
    }

    var spawnTask = _tasksController.GetSpawnTask(taskNumber);

    // The order matters here. Diseases must be spawned before their statistics are saved and
    // turned into instruments, and the groups can only be built from that instrument list.
    _mouthController.SpawnDiseases(spawnTask);
    PlayerPrefs.SetInt("Task", taskNumber + 1);
    SaveDiseasesList(_mouthController.CurrentMouthStatistics);
    InitNecessaryInstruments(_mouthController.CurrentMouthStatistics);
    SortInstrumentsToGroups();

    // The handlers are attached only after _groupsOfInstruments exists, so they never run against
    // an empty group list.
    _mouthController.OnMouthStatisticUpdate += UpdateInstrumentGroups;

    _mouthController.OnMouthStatisticUpdate += CheckEndOfTreatment;

    // The first statistic request comes only after both handlers are attached.
    _mouthController.UpdateMouthStatistics(MouthStatisticType.Salvia);
  }

  public void SaveDiseasesList(MouthStatistic statisticToSave)
  {
    SpawnedDesease = new Dictionary<Disease, int>();
    // Disease values are produced by casting 0 to count-1, which relies on the enum members being
    // numbered contiguously from zero.
    var typesCount = Enum.GetNames(typeof(Disease)).Length;

    for (var i = 0; i < typesCount; i++)
    {
      var diseaseType = (Disease) i;
      var diseasesCount = statisticToSave.GetCountOfDisease(diseaseType);

      if (diseasesCount > 0)
      {
        SpawnedDesease.Add((Disease) i, diseasesCount);
      }
    }

    // The counts are published through BufferManager under the Deseases key for code outside this
    // class.
    BufferManager.SetVar(BufferManagerVars.Deseases, SpawnedDesease);
  }

  #endregion

  #region Instruments logic

  /// <summary>
  /// Обнуляет словарь обязательных инструментов, проходит по статистике болезней к лечению и из префаба по типу DiseaseType извлекает
  /// игробые обекты инструментов. Подписывает на события лечения, после чего обновляем обязательные инструменты.
  /// </summary>
  /// <param name="statisticToCheck"></param>
  private void InitNecessaryInstruments(MouthStatistic statisticToCheck)
  {
    // The saliva tube, the tube remover and the brackets panel are always required. The brackets
    // panel is the one whose result CheckEndOfTreatment waits for. Every other instrument is added
    // only when its disease is present in the statistic.
    _necessaryInstruments = new List<BaseInstrument>();
    // Добовление слюноотсоса и занесения пробирок
    _necessaryInstruments.Add(_salivaTube);
    _salivaTube.OnTubeInstalled += _mouthController.StopSaliva;

    _necessaryInstruments.Add(_salviaTubeRemover);

    // Добовление нагревателя анкерных скоб
    _necessaryInstruments.Add(_bracketsPanel);


    if (statisticToCheck.IsNeedWater)
    {
      _necessaryInstruments.Add(_water);
    }

    if (statisticToCheck.BadGumTeeth.Count > 0)
    {
      _necessaryInstruments.Add(_localAnasthesia);
    }

    if (statisticToCheck.BlackTeeth.Count > 0)
    {
      _necessaryInstruments.Add(_nippers);
      _necessaryInstruments.Add(_panelWithImplants);
    }

    if (statisticToCheck.BrokenTeeth.Count > 0)
    {
      _necessaryInstruments.Add(_globalAnesthesia);
      // The broken-teeth branch and the caries branch both need global anesthesia. The Contains
      // check below keeps the instrument, and its DeactivateGlobalAnesthesiaPoint handler, from
      // being added twice when both diseases occur.
      _globalAnesthesia.OnGloalAnesthesiaInjected += _mouthController.DeactivateGlobalAnesthesiaPoint;
      _necessaryInstruments.Add(_brokenPartsPanel);
      _necessaryInstruments.Add(_brokenTeethlighter);
    }

    if (statisticToCheck.CariesTeeth.Count > 0)
    {
      _necessaryInstruments.Add(_drill);
       _necessaryInstruments.Add(_seaProbe);
      _necessaryInstruments.Add(_sealMaterial);
      _necessaryInstruments.Add(_carieslighter);
       _seaProbe.OnMaterialHelperCall += _sealMaterial.ShowMaterialHelper;

      if (!_necessaryInstruments.Contains(_globalAnesthesia))
      {
        _necessaryInstruments.Add(_globalAnesthesia);
        _globalAnesthesia.OnGloalAnesthesiaInjected += _mouthController.DeactivateGlobalAnesthesiaPoint;
      }
    }

    // One probe covers both the garbage disease and the scurf disease.
    if (statisticToCheck.GarbageTeeth.Count > 0 || statisticToCheck.ScurfTeeth.Count > 0)
    {
      _necessaryInstruments.Add(_probe);
    }

    if (statisticToCheck.YellowTeeth.Count > 0)
    {
      _necessaryInstruments.Add(_toothBrush);
    }

    if (statisticToCheck.SmellsClouds.Count > 0)
    {
      _necessaryInstruments.Add(_sprays);
      _sprays.OnSmellBegin += _mouthController.SmellsBegin;
    }

    if (statisticToCheck.LivingBacteriums.Count > 0)
    {
      _necessaryInstruments.Add(_dandruff);
    }

    // Each instrument gets the statistic and the two shared mouth handlers. Only the Dandruff
    // instrument has a Dandruff component, and it receives the bacteria list before InitInstrument
    // runs.
    foreach (var instrument in _necessaryInstruments)
    {
      var dandruff = instrument.GetComponent<Dandruff>();
      if (dandruff != null)
      {
        dandruff.SetBacteriums(statisticToCheck.LivingBacteriums);
      }

      instrument.InitInstrument(statisticToCheck);
      instrument.OnTreatmentEnd += _mouthController.UpdateMouthStatistics;
      instrument.OnHelperCall += _mouthController.ShowDiseaseHelp;
    }
  }

  /// <summary>
  /// На основании используемых необходимых инструментов перемещает их в группы инструментов.
  /// </summary>
  public void SortInstrumentsToGroups()
  {
    // A group's priority is its enum index, and kinds with no instruments are skipped, so
    // priorities can have gaps such as 0, 2, 5. Later code therefore looks for a greater priority
    // rather than priority + 1.
    _groupsOfInstruments = new List<InstrumentGroup>();
    var typeCount = Enum.GetNames(typeof(InstrumentsGroupType)).Length;
    for (var i = 0; i < typeCount; i++)
    {
      var currentType = (InstrumentsGroupType) i;

      // Instruments stay in insertion order until ShowGroupCoroutine sorts them by
      // InstrumentPriority.
      var groupList =
        _necessaryInstruments.Where(insrument => insrument.InstrumentGroup == currentType)
                                      .ToList();
      if (groupList.Count <= 0)
      {
        continue;
      }

      _groupsOfInstruments.Add(new InstrumentGroup(currentType, i, groupList));
    }
  }

  /// <summary>
  /// Отслеживает нужно ли использовать инструменты текущей группы, и показывает следующую при неободимости.
  /// </summary>
  /// <param name="mouthStatistic"></param>
  public void UpdateInstrumentGroups(MouthStatistic mouthStatistic)
  {
    // Определение активной группы инструментов
    var currrentGroup = _groupsOfInstruments.FirstOrDefault(group => group.GroupState == InstrumentGroupState.UsingNow);

    // Если группа определена и все инструменты в ней использованны, переходим к следующей группе
    if (currrentGroup != null)
    {
      // CheckGroupInstruments refreshes every instrument's state before reporting whether all are
      // at TreatmentEnd.
      var allInsrumentsUsed = currrentGroup.CheckGroupInstruments(mouthStatistic);

      if (allInsrumentsUsed)
      {
        // The groups were built in ascending priority, so this picks the next unused group in
        // order. When none is left, the current group is not hidden and stays on screen.
        var nextGroup = _groupsOfInstruments.FirstOrDefault(
          group =>
            group.GroupPriority > currrentGroup.GroupPriority && group.GroupState == InstrumentGroupState.WasNotUsed);

        if (nextGroup != null)
        {
          // HideGroupCoroutine ends by requesting a Full statistic update. When that update
          // arrives here with no group in use, the else branch below shows the next unused group.
          HideGroup(currrentGroup);
        }
      }
      else if (currrentGroup.TypeOfGroup == InstrumentsGroupType.CariesGroup
               || currrentGroup.TypeOfGroup == InstrumentsGroupType.BrokenTeethgroup)
      {
        // While a caries or broken-tooth group is unfinished, the camera follows whichever tooth
        // GetZoomTeeth now returns. The callback re-runs this method after the camera arrives, and
        // it stops there because the tooth is then unchanged.
        var newTooth = _mouthController.GetZoomTeeth();

        if (newTooth != null && _currentZoomedTooth != newTooth)
        {
          _currentZoomedTooth = newTooth;
          if (!_isZoomed)
          {
            FocusOnTooth(_currentZoomedTooth, currrentGroup, () =>
              { UpdateInstrumentGroups(mouthStatistic); });
          }
          else
          {
            MoveFocusToTooth(_currentZoomedTooth, currrentGroup, () =>
              { UpdateInstrumentGroups(mouthStatistic); });
          }
        }
      }

      else if (currrentGroup.TypeOfGroup == InstrumentsGroupType.ImplantsInstallGroup)
      {
        // Показ группы
        ShowGroup(currrentGroup);
        // Показ первого сломанного зуба, на котором нужен имплант.
        var toothToImplant = _mouthController.GetTeethToImplant();
        if (toothToImplant != null)
        {
          toothToImplant.ShowBrokenToothHelper();
        }
      }
    }
    else
    {
      // First throws if no group is still unused; this line is reached only when no group is in
      // use.
      currrentGroup = _groupsOfInstruments.First(group => group.GroupState == InstrumentGroupState.WasNotUsed);

      // The zoom finishes before the group appears, because ShowGroup is in the callback. If
      // GetZoomTeeth returns null, nothing is shown in this branch.
      if (currrentGroup.TypeOfGroup == InstrumentsGroupType.CariesGroup
          || currrentGroup.TypeOfGroup == InstrumentsGroupType.BrokenTeethgroup)
      {
          var newTooth = _mouthController.GetZoomTeeth();

        if (newTooth != null)
        {
          if (_currentZoomedTooth != newTooth)
          {
            _currentZoomedTooth = newTooth;
            if (!_isZoomed)
            {
              FocusOnTooth(_currentZoomedTooth, currrentGroup, () => { ShowGroup(currrentGroup); });
            }
            else
            {
              MoveFocusToTooth(_currentZoomedTooth, currrentGroup, () => { ShowGroup(currrentGroup); });
            }
          }
          else
          {
            // The camera is already on this tooth, so the group is shown without moving.
            ShowGroup(currrentGroup);
          }
        }
      }
      else if (currrentGroup.TypeOfGroup == InstrumentsGroupType.ImplantsInstallGroup)
      {
        ShowGroup(currrentGroup);

        var toothToImplant = _mouthController.GetTeethToImplant();
        if (toothToImplant != null)
        {
          toothToImplant.ShowBrokenToothHelper();
        }
      }
      else if (currrentGroup.TypeOfGroup == InstrumentsGroupType.SalviaRemove)
      {
        // The zoom is undone before the saliva-removal group appears.
        if (_isZoomed)
        {
          SetDefaultFocus(() => { ShowGroup(currrentGroup); });
        }
        else
        {
          ShowGroup(currrentGroup);
        }
      }
      else
      {
        ShowGroup(currrentGroup);
      }
    }
  }

  #region Instruments Group LIfecycle

  /// <summary>
  /// Показывает все в группе инструменты, и в случае необходимости следующую группу по условию.
  /// </summary>
  /// <param name="groupToShow">Группа инструментов, которую нужно показать</param>
  private void ShowGroup(InstrumentGroup groupToShow)
  {
    // This guard stops a second coroutine from starting for the active group, since the implants
    // branch calls ShowGroup on every update.
    if (groupToShow.GroupState == InstrumentGroupState.UsingNow)
    {
      return;
    }
    StartCoroutine(ShowGroupCoroutine(groupToShow));

    // The sound starts 1.2 seconds later and runs alongside the show coroutine.
    StartCoroutine(InstrumentMovingSound(1.2f));
  }

  private System.Collections.IEnumerator InstrumentMovingSound(float delay)
  {
    yield return new WaitForSeconds(delay);

    AudioController.PlaySound("Poyav instrym", StreamGroup.FX);
  }

  private System.Collections.IEnumerator ShowGroupCoroutine(InstrumentGroup groupToShow)
  {
    // StartCoroutine runs up to the first yield immediately, so the group is already UsingNow when
    // ShowGroup returns.
    groupToShow.GroupState = InstrumentGroupState.UsingNow;
    // The list is sorted before anchors are requested, so instruments are placed in
    // InstrumentPriority order.
    groupToShow.SortInstrumentsByOrder();
    var counter = groupToShow.GroupInstruments.Count;
    for (var i = 0; i < counter; i++)
    {
      var instrument = groupToShow.GroupInstruments[i];
      var alignmentPoint = _alignmentController.GetAlingmentAnchor(instrument.AlignmentOrientation);
      instrument.ShowInstrument(alignmentPoint);
    }

    // Once every instrument is shown, a Full update sends control back through
    // UpdateInstrumentGroups with this group active.
    yield return new WaitUntil(() => { return groupToShow.GroupInstruments.TrueForAll(
                                                                                       instrument => instrument.InstumentIsShown); });

    _mouthController.UpdateMouthStatistics(MouthStatisticType.Full);
  }


  /// <summary>
  /// Скрывает все инструменты в группе, и в случае необходимости, показывает инструменты в следующей группе по условию
  /// </summary>
  /// <param name="groupToShow">Группа, которую необходимо скрыть</param>
  /// <param name="updateStatisticsOnEnd">Необходимо ли обновлять статистику лечения после скрытия группы</param>
  private void HideGroup(InstrumentGroup groupToShow, bool updateStatisticsOnEnd = true)
  {
    // The state is set before the coroutine starts, so lookups for UsingNow or WasNotUsed skip
    // this group at once.
    groupToShow.GroupState = InstrumentGroupState.WasUsed;
    StartCoroutine(HideGroupCoroutine(groupToShow, updateStatisticsOnEnd));
  }

  private System.Collections.IEnumerator HideGroupCoroutine(InstrumentGroup groupToShow, bool updateStatisticsOnEnd)
  {
    var counter = groupToShow.GroupInstruments.Count;

    // Instruments are hidden only after every one of them reports Enabled as false.
    yield return new WaitUntil(() => { return groupToShow.GroupInstruments.TrueForAll(
                                                                                       instrument => !instrument.Enabled); });

    for (var i = 0; i < counter; i++)
    {
      var instrument = groupToShow.GroupInstruments[i];
      instrument.HideInstrument();
    }

    yield return new WaitUntil(() => { return groupToShow.GroupInstruments.TrueForAll(
                                                                                       instrument => !instrument.InstumentIsShown); });
    // HideCurrentInstrumentsGroup passes false, so the forced hide in FinishLevel does not lead to
    // another group being shown.
    if (updateStatisticsOnEnd)
    {
      _mouthController.UpdateMouthStatistics(MouthStatisticType.Full);
    }
  }

  /// <summary>
  /// Принудительное скрытие текущей группы инструментов.
  /// </summary>
  private void HideCurrentInstrumentsGroup()
  {
    var activeGroup = _groupsOfInstruments.FirstOrDefault(g => g.GroupState == InstrumentGroupState.UsingNow);

    if (activeGroup != null)
    {
      HideGroup(activeGroup, false);
    }
    else
    {
      Debug.Log("There is no shown instrument group");
    }
  }

  #endregion

  #region Treatment Stage Logic

  /// <summary>
  /// Проверка окончания лечения на основании установки брекетов
  /// </summary>
  /// <param name="statisticsToCheck"></param>
  private void CheckEndOfTreatment(MouthStatistic statisticsToCheck)
  {

      // Every statistic update with brackets installed slides the pause button to anchored
      // position (70, -1) over 0.7 s and shows the finish button.
      if (statisticsToCheck.AreBracketsInstalled)
      {
         _pauseButon.GetComponent<RectTransform>().DOAnchorPos(new Vector2(70, -1) , 0.7f);
         _finishButton.Show();
         _finishButton.AddListenerToButton(FinishLevel);
     }
      
  }

  [ContextMenu("FinishLevel")]
  private void FinishLevel()
  {
    HideCurrentInstrumentsGroup();
    // The treated-patient counter in BufferManager goes up by one for each finished level.
    var casesCariedPatientsTreatedCount = BufferManager.GetVar<int>(BufferManagerVars.CariedPatientsCount);
    BufferManager.SetVar(BufferManagerVars.CariedPatientsCount, casesCariedPatientsTreatedCount + 1);

    BufferManager.SetVar(BufferManagerVars.Cabitet, "Final");

    // The value returned by PlaySound is used as the wait time. The scene switch comes one second
    // after it; for example, a return of 2.5 means a switch after 3.5 s.
    var thanksTime = AudioController.PlaySound("r-35", StreamGroup.FX);
    StartCoroutine(WaiterCoroutine(thanksTime + 1, () =>
    {
       SceneLoader.SwitchToScene(Scenes.DentistsCabinetPatients, TransitionMethod.Step, -1);
    }));
  }

  private System.Collections.IEnumerator WaiterCoroutine(float secondsToWait, Action onWaitingEnd)
  {
    yield return new WaitForSeconds(secondsToWait);
    // Passing a null callback is allowed; the wait then simply ends.
    if (onWaitingEnd != null)
    {
      onWaitingEnd();
    }
  }
  #endregion

  #region Cabinet sound methods

  public void StartCabinetSound()
  {
    AudioControllerBase.PlayMusic("You And I", 0.4f);
    AudioController.PlaySound("r-19", StreamGroup.FX);
    AudioControllerBase.SetMusicVolume(0.4f);
  }

  #endregion

  #region Cam actions lifecycle

  private Sequence FocusOnTooth(Tooth toothToZoom, InstrumentGroup activeGroup, Action onZoomEnd = null)
  {
    // The flag is set when the tween starts, not when it ends, so a new tooth requested mid-zoom
    // takes the pan path.
    _isZoomed = true;

    var focusSequence = DOTween.Sequence();

    // The camera keeps its own z and moves to the tooth's x and y, zooming to orthographic size 2
    // over a fixed 1 second. Callers ignore the returned Sequence.
    var newCamPos = new Vector3(toothToZoom.transform.position.x, toothToZoom.transform.position.y,
                                Camera.main.transform.position.z);

    var focusDuration = 1f;
    return
    focusSequence.Append(Camera.main.transform.DOMove(newCamPos, focusDuration).SetEase(Ease.Linear))
                 .Join(Camera.main.DOOrthoSize(2, focusDuration).SetEase(Ease.Linear))
                .OnComplete(() =>
                  {
                    // For broken-tooth groups the tooth helper appears only once the camera has
                    // arrived.
                    if (activeGroup.TypeOfGroup == InstrumentsGroupType.BrokenTeethgroup)
                    {
                      toothToZoom.ShowBrokenToothHelper();
                    }
                    if (onZoomEnd != null)
                    {         
                      onZoomEnd();
                    }
                  });
  }

  private void MoveFocusToTooth(Tooth toothToZoom, InstrumentGroup activeGroup, Action onZoomEnd = null)
  {
    // Pans without changing orthographic size, so the zoom level from FocusOnTooth is kept.
    var newCamPos = new Vector3(toothToZoom.transform.position.x, toothToZoom.transform.position.y,
                                Camera.main.transform.position.z);
    var focusDuration = GetFocusDuration(Camera.main.transform.position, newCamPos, _camFocusSpeed);
    Camera.main.transform.DOMove(newCamPos, focusDuration)
           .SetEase(Ease.Linear)
           .OnComplete(() =>
            {
              if (activeGroup.TypeOfGroup == InstrumentsGroupType.BrokenTeethgroup)
              {
                toothToZoom.ShowBrokenToothHelper();
              }
              if (onZoomEnd != null)
              {
                onZoomEnd();
              }
            });
  }

  private Sequence SetDefaultFocus(Action onFocusEnd = null)
  {
    _isZoomed = false;
    var focusSequence = DOTween.Sequence();
    // Restores both position and orthographic size over one distance-based duration. If the camera
    // is already at the start position, the distance is 0, so the duration is 0 and the callback
    // follows immediately.
    var focusDuration = GetFocusDuration(Camera.main.transform.position, _startFocusPos, _camFocusSpeed);
    return
    focusSequence.Append(Camera.main.transform.DOMove(_startFocusPos, focusDuration).SetEase(Ease.Linear))
                 .Join(Camera.main.DOOrthoSize(_startFocusCamSize, focusDuration).SetEase(Ease.Linear))
                .OnComplete(() =>
                  {
                    if (onFocusEnd != null)
                    {
                      onFocusEnd();
                    }
                  });
  }

  public float GetFocusDuration(Vector3 startPos, Vector3 endPos, float movingSpeed)
  {
    // For example, from (0,0,-10) to (3,4,-10) the distance is 5; at speed 10 this gives 0.5
    // seconds.
    var distance = Vector3.Distance(startPos, endPos);
    return distance / movingSpeed;
  }

  #endregion
  #endregion
  #endregion

  #region Dialogs

  public void CoolToothShow()
  {
    // The voice stream group is released before the voice clip is started.
    AudioController.Release(StreamGroup.VOICE);
    AudioControllerBase.PlayVoice("r-42");
  }

  #endregion
}
