/*
 * Drives a simulated mouth: it scatters diseases over the serialized teeth, bacteria and smell
 * clouds, keeps a MouthStatistic snapshot of what is still untreated, and publishes that snapshot
 * through OnMouthStatisticUpdate. SpawnDiseases must run first, because it builds
 * CurrentMouthStatistics and the anesthesia point list that almost every other public method
 * reads. After that, tooth, smell and brackets events call UpdateMouthStatistics with one
 * category, which rebuilds that list, recomputes the overall completion flag and raises the event.
 * Saliva is a timed tween and coroutine sequence, and the helper region highlights targets for a
 * chosen instrument from the current snapshot.
 */
using DG.Tweening;
using OBTAVEL;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MouthConroller : MonoBehaviour
{
    [SerializeField]
    private List<Tooth> _teeth;
    [SerializeField]
    private List<SmellsCloud> _smellsCloud;
    [SerializeField]
    private List<Bacterium> _bacteriums;
    /// <summary>
    /// Index 0 is the body that slides in and out; index 1 must have at least four children, which
    /// SalivasShowing shows one at a time.
    /// </summary>
    [SerializeField]
    private Transform[] _salvia;
    /// <summary>
    /// Local Y targets for _salvia[0]: index 0 is the hidden position used by StopSaliva, index 1
    /// the shown position used by SalivasShowing.
    /// </summary>
    [SerializeField]
    private float[] _salivasPoints;
    /// <summary>
    /// Its fillAmount is read only by the Water case of UpdateMouthStatistics; anything below 1
    /// counts as still needing water.
    /// </summary>
    [SerializeField]
    private Image _waterIndicator;
    [SerializeField]
    private ParticleSystem _topAnasthesiaPoint;
    [SerializeField]
    private ParticleSystem _bottomAnasthesiaPoint;
    [SerializeField]
    private BracketsZone _bracketsZone;

    /// <summary>
    /// Stays null until SpawnDiseases runs CheckGlobalAnasthesiaPonints, so
    /// DeactivateGlobalAnesthesiaPoint and the GlobalAnesthesiaPoints update case must not run
    /// before it.
    /// </summary>
    private List<ParticleSystem> _activeGlobAnesthesiaPoints;
    private Tooth _sailedNecessityTooth;
    private Tooth _lightNecessityTooth;
    

    public MouthStatistic CurrentMouthStatistics { get; private set; }


    
    /// <summary>
    /// Raised at the end of every UpdateMouthStatistics call with the same CurrentMouthStatistics
    /// instance, not a copy.
    /// </summary>
    public System.Action<MouthStatistic> OnMouthStatisticUpdate;

    
    /// <summary>
    /// Set from the spawn task and then recomputed from _waterIndicator; the snapshot carries it,
    /// but it only clears the completion flag in the Water update case.
    /// </summary>
    bool _isNeedWater;
    bool _isSalviaInMouth;
    /// <summary>
    /// Kept so a repeated global anesthesia hint can stop the previous one before starting again.
    /// </summary>
    Coroutine _anesthesiaHelpCoroutine;
    /// <summary>
    /// Set only by the Brackets update case and never cleared by this class.
    /// </summary>
    bool _areBracketsInstalled;
    
    
    /// <summary>
    /// Logs only the categories with a non-zero count; seal, light and disabled teeth are not
    /// printed. Throws if called before SpawnDiseases has built CurrentMouthStatistics.
    /// </summary>
    public void PrintMouthStatistics()
    {
        if (CurrentMouthStatistics.BadGumTeeth.Count > 0) print($"BadGuTeeth: {CurrentMouthStatistics.BadGumTeeth.Count }");
        if (CurrentMouthStatistics.BlackTeeth.Count > 0) print($"BlackTeeth: {CurrentMouthStatistics.BlackTeeth.Count}");
        if (CurrentMouthStatistics.BrokenTeeth.Count > 0) print($"BrokenTeeth: {CurrentMouthStatistics.BrokenTeeth.Count}");
        if (CurrentMouthStatistics.CariesTeeth.Count > 0) print($"CariesTeeth: {CurrentMouthStatistics.CariesTeeth.Count}");
        if (CurrentMouthStatistics.YellowTeeth.Count > 0) print($"YellowTeeth: {CurrentMouthStatistics.YellowTeeth.Count}");
        if (CurrentMouthStatistics.GarbageTeeth.Count > 0) print($"GarbageTeeth: {CurrentMouthStatistics.GarbageTeeth.Count}");
        if (CurrentMouthStatistics.ScurfTeeth.Count > 0) print($"ScurfTeeth: {CurrentMouthStatistics.ScurfTeeth.Count}");
        if (CurrentMouthStatistics.LivingBacteriums.Count > 0) print($"LivingBacteriums: {CurrentMouthStatistics.LivingBacteriums.Count}");
        if (CurrentMouthStatistics.SmellsClouds.Count > 0) print($"SmellsClouds: {CurrentMouthStatistics.SmellsClouds.Count}");
        if (CurrentMouthStatistics.GlobalAnesthesiaPoints.Count > 0) print($"GlobalAnesthesiaPoints: {CurrentMouthStatistics.GlobalAnesthesiaPoints.Count}");
        if (CurrentMouthStatistics.IsNeedWater) print($"IsNeedWater: {CurrentMouthStatistics.IsNeedWater}");
    }

    /// <summary>
    /// Two-tier priority: a broken tooth or one needing light wins first; only if none exists is
    /// the first caries or seal-needing tooth taken. Returns null when no tooth matches either
    /// query, with list order deciding ties.
    /// </summary>
    public Tooth GetZoomTeeth()
    {
        Tooth tooth = _teeth.FirstOrDefault(t => t.IsBroken || t.NeedToLight);
        if (tooth != null)
            return tooth;

        return _teeth.FirstOrDefault(t => t.IsCaries || t.NeedToSeal  || t.NeedToLight);

    }

    /// <summary>
    /// Returns the first tooth in serialized order that needs an implant, or null when none does.
    /// </summary>
    public Tooth GetTeethToImplant()
    {
        return _teeth.FirstOrDefault(t => t.IsNeedToImplant);
    }



    /// <summary>
    /// The flag is set at once so a Salvia update taken during the animation already reports saliva
    /// as present.
    /// </summary>
    public void StartSaliva()
    {
        _isSalviaInMouth = true;
        StartCoroutine(SalivasShowing());
    }

    /// <summary>
    /// Timeline: 2 s after start the body begins a random 5 to 10 s slide to the shown height. 9 s
    /// later children 3, 2, 1 of _salvia[1] are shown in turn for 0.5, 0.6 and 0.4 s, leaving child
    /// 0 visible about 12.5 s after the start.
    /// </summary>
    public IEnumerator SalivasShowing()
    {
        _salvia[0].gameObject.SetActive(true);
        

        yield return new WaitForSeconds(2.0f);
        _salvia[0].DOLocalMoveY(_salivasPoints[1], Random.Range(5.0f, 10f));
        yield return new WaitForSeconds(9.0f);
        _salvia[1].transform.GetChild(3).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        _salvia[1].transform.GetChild(3).gameObject.SetActive(false);
        _salvia[1].transform.GetChild(2).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        _salvia[1].transform.GetChild(2).gameObject.SetActive(false);
        _salvia[1].transform.GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        _salvia[1].transform.GetChild(1).gameObject.SetActive(false);
        _salvia[1].transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// DOKill stops any running slide so the return tween does not fight it. StopAllCoroutines ends
    /// SalivasShowing, but it also cancels every other coroutine on this component, such as a
    /// pending SmellsBegin delay or anesthesia hint.
    /// </summary>
    public void StopSaliva()
    {
        _salvia[0].DOKill();
        StopAllCoroutines();
        _salvia[1].gameObject.SetActive(false);
        // Slides back to the hidden height over a fixed 5 s and only then deactivates the body.
        _salvia[0].DOLocalMoveY(_salivasPoints[0], 5.0f).OnComplete(() => _salvia[0].gameObject.SetActive(false));
        _isSalviaInMouth = false;

        AudioController.Release(StreamGroup.FX);
        AudioController.PlaySound("SalviaRemoving", StreamGroup.FX, 0.5f);
        // The value returned by PlaySound is used as the wait in seconds before the Salvia
        // statistics refresh. By then _isSalviaInMouth is already false, so that case reports the
        // category as done.
        StartCoroutine(WaiterCoroutine(AudioController.PlaySound("r-21", StreamGroup.FX), () =>
        {
            UpdateMouthStatistics(MouthStatisticType.Salvia);
        }));
    }


    /// <summary>
    /// Same behaviour as Waiter below: wait, then invoke the callback only if one was given.
    /// </summary>
    IEnumerator WaiterCoroutine(float secondsToWait, System.Action onWaitingEnd)
    {
        yield return new WaitForSeconds(secondsToWait);

        if (onWaitingEnd != null) onWaitingEnd.Invoke();
    }

    /// <summary>
    /// Subscribes on every call, so calling SpawnDiseases more than once makes each tooth event run
    /// UpdateMouthStatistics several times.
    /// </summary>
    private void InitTeeth()
    {
        foreach (Tooth tooth in _teeth)
        {
            tooth.InitTooth();
            tooth.OnToothModified += UpdateMouthStatistics;
        }
    }

    /// <summary>
    /// Hides the point and drops its ParticleSystem from the tracked list. It does not refresh
    /// statistics or raise OnMouthStatisticUpdate.
    /// </summary>
    public void DeactivateGlobalAnesthesiaPoint(GameObject anesthesiaPoint)
    {
        anesthesiaPoint.SetActive(false);
        _activeGlobAnesthesiaPoints.Remove(anesthesiaPoint.GetComponent<ParticleSystem>());
    }

    /// <summary>
    /// Replaces the tracked list and shows at most one point per jaw. Example: caries on two top
    /// teeth and none below lights only the top point, giving a list of one.
    /// </summary>
    private void CheckGlobalAnasthesiaPonints(List<Tooth> sickTeeth)
    {
        _activeGlobAnesthesiaPoints = new List<ParticleSystem>();
        if (sickTeeth.Any(t => t.ParentJaw == ParentJaw.Top))
        {
            _topAnasthesiaPoint.gameObject.SetActive(true);
            _activeGlobAnesthesiaPoints.Add(_topAnasthesiaPoint);
        }
        if (sickTeeth.Any(t => t.ParentJaw == ParentJaw.Bottom))
        {
            _bottomAnasthesiaPoint.gameObject.SetActive(true);
            _activeGlobAnesthesiaPoints.Add(_bottomAnasthesiaPoint);
        }
    }

    /// <summary>
    /// Candidates are rebuilt on every iteration, so a tooth given caries is excluded next time and
    /// no tooth is picked twice. If no healthy tooth is left, the list is empty and indexing it
    /// throws.
    /// </summary>
    public void SpawnCariesTeeth(int countToSpawn)
    {
        if (countToSpawn > 0)
        {
            for (int i = 0; i < countToSpawn; i++)
            {
                List<Tooth> rezerveTeeth = _teeth.Where(t => !t.IsBadGum && !t.IsBlack && !t.IsBroken && !t.IsCaries).ToList();
                // The int overload of Random.Range excludes the upper bound, so the index is
                // always within the list when the list is not empty.
                Tooth tooth = rezerveTeeth[Random.Range(0, rezerveTeeth.Count)];
                tooth.SetCaries();
            }
        }
    }

    /// <summary>
    /// Only already-black teeth are excluded, so a bad-gum tooth can still turn black. Running out
    /// of candidates throws as in SpawnCariesTeeth.
    /// </summary>
    public void SpawnBlackTeeth(int countToSpawn)
    {
        if (countToSpawn > 0)
        {
            for (int i = 0; i < countToSpawn; i++)
            {
                List<Tooth> rezerveTeeth = _teeth.Where(t => !t.IsBlack).ToList();
                Tooth tooth = rezerveTeeth[Random.Range(0, rezerveTeeth.Count)];
                tooth.SetBlack();
            }
        }
    }

    /// <summary>
    /// Skips bad-gum, black and already broken teeth. Because SpawnDiseases runs this after
    /// SpawnBlackTeeth, black teeth are never made broken.
    /// </summary>
    public void SpawnBrokenTeeth(int countToSpawn)
    {
        if (countToSpawn > 0)
        {
            for (int i = 0; i < countToSpawn; i++)
            {
                List<Tooth> rezerveTeeth = _teeth.Where(t => !t.IsBadGum && !t.IsBlack && !t.IsBroken).ToList();
                Tooth tooth = rezerveTeeth[Random.Range(0, rezerveTeeth.Count)];
                tooth.SetBroken();
            }
        }
    }

    /// <summary>
    /// Runs after the major diseases, so only teeth free of bad gum, black, broken and caries are
    /// considered, and each of them is visited exactly once.
    /// </summary>
    private void SpawnMinorDiseases(DiseasesSpawnTask taskToSpawn)
    {
        List<Tooth> rezerveTeeth = _teeth.Where(t => !t.IsBadGum && !t.IsBlack && !t.IsBroken && !t.IsCaries).ToList();
        int teethCount = rezerveTeeth.Count;
        for (int i = 0; i < teethCount; i++)
        {
            Tooth tooth = rezerveTeeth[i];

            // Draws 0 to 3: 0 makes the tooth yellow, 1 or 2 add garbage, 3 leaves it alone. With
            // both flags on, 8 healthy teeth give about 2 yellow and 4 garbage. If yellow is off,
            // a 0 does nothing, because the else branch only acts on 1 or 2.
            int spawn_Index = Random.Range(0, 4);

            if(spawn_Index == 0 && taskToSpawn.YellowTeeth)
                tooth.SetYellow();
            else
            {
                if (spawn_Index == 1 || spawn_Index == 2)
                {
                    if (taskToSpawn.Garbage)
                    {
                        tooth.ActivateGarbage();
                    }
                }
            }
        }
    }

    private void SpawnBacteriums()
    {
        for (int i = 0; i < _bacteriums.Count; i++)
        {
            _bacteriums[i].InitBacterium();
        }
    }

    /// <summary>
    /// Subscribes the statistics update on each call, so smell events count twice if SpawnDiseases
    /// is called twice.
    /// </summary>
    private void SpawnSmellClouds()
    {
        for (int i = 0; i < _smellsCloud.Count; i++)
        {
            _smellsCloud[i].InitSmellCLoud();
            _smellsCloud[i].onSmellCleaned += UpdateMouthStatistics;
        }
    }

    /// <summary>
    /// Order matters: black, then broken, then caries each exclude earlier picks. Minor diseases
    /// then land only on teeth left healthy, and the anesthesia points are chosen from the final
    /// broken and caries set.
    /// </summary>
    public void SpawnDiseases(DiseasesSpawnTask taskToSpawn)
    {
        InitTeeth();
        SpawnBlackTeeth(taskToSpawn.BlackTeethCount);
        SpawnBrokenTeeth(taskToSpawn.BrokenTeethCount);
        SpawnCariesTeeth(taskToSpawn.CariesCount);
        SpawnMinorDiseases(taskToSpawn);
        CheckGlobalAnasthesiaPonints(_teeth.Where(t => t.IsBroken || t.IsCaries).ToList());

        if (taskToSpawn.BacterialInfection) SpawnBacteriums();
        if (taskToSpawn.SmellInMouth) SpawnSmellClouds();
        if (taskToSpawn.RinsingNecessity) _isNeedWater = true;

        // The snapshot must exist before the brackets subscription below, since any
        // UpdateMouthStatistics call writes into it.
        CurrentMouthStatistics = CheckGlobalMouthStatistics();

        _bracketsZone.OnBracketsInstalled += UpdateMouthStatistics;
    }

    /// <summary>
    /// Starts every cloud after a 1 s delay, whether or not SpawnSmellClouds initialized them.
    /// StopSaliva's StopAllCoroutines cancels the call if it runs within that second.
    /// </summary>
    public void SmellsBegin()
    {
        StartCoroutine(Waiter(1,() =>
        {
            foreach(var smell in _smellsCloud)
            {
                smell.Begin();
            }
        }));
    }

    IEnumerator Waiter(float secondsToWait, System.Action onWaitingEnd)
    {
        yield return new WaitForSeconds(secondsToWait);

        if (onWaitingEnd != null) onWaitingEnd.Invoke();
    }


    /// <summary>
    /// Builds a fresh snapshot from scratch. A tooth can appear in several lists, for example both
    /// yellow and garbage, and any entry in any list clears the completion flag.
    /// </summary>
    private MouthStatistic CheckGlobalMouthStatistics()
    {
        List<Tooth> blackTeeth = new List<Tooth>();
        List<Tooth> badGumTeeth = new List<Tooth>();
        List<Tooth> brokenTeeth = new List<Tooth>();
        List<Tooth> cariesTeeth = new List<Tooth>();
        List<Tooth> yellowTeeth = new List<Tooth>();
        List<Tooth> garbageTeeth = new List<Tooth>();
        List<Tooth> scurfTeeth = new List<Tooth>();
        List<Tooth> sealNecessityTeeth = new List<Tooth>();
        List<Tooth> lightNecessityTeeth = new List<Tooth>();
        List<Tooth> disabledTeeth = new List<Tooth>();

        List<Bacterium> livingBacteriums = new List<Bacterium>();
        List<ParticleSystem> globalAnesthesiaPoints = new List<ParticleSystem>();
        List<SmellsCloud> smellsClouds = new List<SmellsCloud>();

        // Water, saliva and brackets are passed into the snapshot but never clear this flag; only
        // teeth, bacteria, active anesthesia points and smell clouds do.
        bool isTreatuarCompleated = true;

        for (int i = _teeth.Count, j = 0; j < i; j++)
        {
            Tooth tooth = _teeth[j];

            if (tooth.IsBlack)
            {
                blackTeeth.Add(tooth);
                isTreatuarCompleated = false;
            }
            if (tooth.IsBadGum)
            {
                badGumTeeth.Add(tooth);
                isTreatuarCompleated = false;
            }
            if (tooth.IsBroken)
            {
                brokenTeeth.Add(tooth);
                isTreatuarCompleated = false;
            }
            if (tooth.IsCaries)
            {
                cariesTeeth.Add(tooth);
                isTreatuarCompleated = false;
            }
            if (tooth.IsYellow)
            {
                yellowTeeth.Add(tooth);
                isTreatuarCompleated = false;
            }
            if (tooth.IsGarbage)
            {
                garbageTeeth.Add(tooth);
                isTreatuarCompleated = false;
            }
            if (tooth.IsScurf)
            {
                scurfTeeth.Add(tooth);
                isTreatuarCompleated = false;
            }
            if(tooth.NeedToSeal)
            {
                sealNecessityTeeth.Add(tooth);
                isTreatuarCompleated = false;
            }
            if (tooth.NeedToLight)
            {
                lightNecessityTeeth.Add(tooth);
                isTreatuarCompleated = false;
            }
            if (tooth.IsDisabled)
            {
                disabledTeeth.Add(tooth);
                isTreatuarCompleated = false;
            }
        }

        for (int i = 0; i < _bacteriums.Count; i++)
        {
            if (_bacteriums[i].IsAlive)
            {
                livingBacteriums.Add(_bacteriums[i]);
                isTreatuarCompleated = false;
            }
                
        }
        // Guarded because the anesthesia list is null until CheckGlobalAnasthesiaPonints has run.
        if (_activeGlobAnesthesiaPoints != null)
        {
            for (int i = 0; i < _activeGlobAnesthesiaPoints.Count; i++)
            {
                // A point counts only while its GameObject is active, so one that was hidden but
                // not removed no longer blocks completion.
                if (_activeGlobAnesthesiaPoints[i].gameObject.activeSelf)
                {
                    globalAnesthesiaPoints.Add(_activeGlobAnesthesiaPoints[i]);
                    isTreatuarCompleated = false;
                }
            }
        }

        for (int i = 0; i < _smellsCloud.Count; i++)
        {
            if (_smellsCloud[i].IsSmells)
            {
                smellsClouds.Add(_smellsCloud[i]);
                isTreatuarCompleated = false;
            }
                
        }

        MouthStatistic mouthStatistics = new MouthStatistic(blackTeeth, badGumTeeth, brokenTeeth, cariesTeeth, 
                                                            yellowTeeth, garbageTeeth, scurfTeeth, sealNecessityTeeth, lightNecessityTeeth,
                                                            disabledTeeth, livingBacteriums, globalAnesthesiaPoints, smellsClouds,
                                                            _isNeedWater, _isSalviaInMouth, _areBracketsInstalled);
        mouthStatistics.SetAllDiseasesCaried(isTreatuarCompleated);

        return mouthStatistics;
    }

    public void UpdateMouthStatistics(MouthStatisticType statisticsType)
    {
        int teethCount = _teeth.Count;
        // The completion flag here covers only the category being rechecked; the stored flag is
        // true only while the whole mouth is done as well. Only Full recomputes every list.
        bool isTreatuarCompleated = true;

        // A case that is not listed leaves the category flag true, so only the full recheck on the
        // last line decides completion.
        switch (statisticsType)
        {
            case MouthStatisticType.BlackTeeth:
                List<Tooth> blackTeeth = new List<Tooth>();
                for (int i = 0; i < teethCount; i++)
                {
                    if (_teeth[i].IsBlack)
                    {
                        blackTeeth.Add(_teeth[i]);
                        isTreatuarCompleated = false;
                    }
                        
                }
                CurrentMouthStatistics.SetBlackTeeth(blackTeeth);
                break;
            case MouthStatisticType.BadGumTeeth:
                List<Tooth> badGumTeeth = new List<Tooth>();
                for (int i = 0; i < teethCount; i++)
                {
                    if (_teeth[i].IsBadGum)
                    {
                        badGumTeeth.Add(_teeth[i]);
                        isTreatuarCompleated = false;
                    }
                        
                }
                CurrentMouthStatistics.SetBadGumTeeth(badGumTeeth);
                break;

            case MouthStatisticType.BrokenTeeth:
                List<Tooth> brokenTeeth = new List<Tooth>();
                for (int i = 0; i < teethCount; i++)
                {
                    if (_teeth[i].IsBroken)
                    {
                        brokenTeeth.Add(_teeth[i]);
                        isTreatuarCompleated = false;
                    }
                        
                }
                CurrentMouthStatistics.SetBrokenTeeth(brokenTeeth);
                break;

            case MouthStatisticType.CariesTeeth:
                List<Tooth> cariesTeeth = new List<Tooth>();
                for (int i = 0; i < teethCount; i++)
                {
                    if (_teeth[i].IsCaries)
                    {
                        cariesTeeth.Add(_teeth[i]);
                        isTreatuarCompleated = false;
                    }
                        
                }
                CurrentMouthStatistics.SetCariesTeeth(cariesTeeth);
                break;

            case MouthStatisticType.YellowTeeth:
                List<Tooth> yellowTeeth = new List<Tooth>();
                for (int i = 0; i < teethCount; i++)
                {
                    if (_teeth[i].IsYellow)
                    {
                        yellowTeeth.Add(_teeth[i]);
                        isTreatuarCompleated = false;
                    }
                        
                }
                CurrentMouthStatistics.SetYellowTeeth(yellowTeeth);
                break;

            case MouthStatisticType.GarbageTeeth:
                List<Tooth> garbageTeeth = new List<Tooth>();
                for (int i = 0; i < teethCount; i++)
                {
                    if (_teeth[i].IsGarbage)
                    {
                        garbageTeeth.Add(_teeth[i]);
                        isTreatuarCompleated = false;
                    }
                        
                }
                CurrentMouthStatistics.SetGarbageTeeth(garbageTeeth);
                break;

            case MouthStatisticType.Scurf:
                List<Tooth> scurfTeeth = new List<Tooth>();
                for (int i = 0; i < teethCount; i++)
                {
                    if (_teeth[i].IsScurf)
                    {
                        scurfTeeth.Add(_teeth[i]);
                        isTreatuarCompleated = false;
                    }
                       
                }
                CurrentMouthStatistics.SetScurfTeeth(scurfTeeth);
                break;

            case MouthStatisticType.SealNecessityTeeth:
                List<Tooth> sealNecessityTeeth = new List<Tooth>();
                for (int i = 0; i < teethCount; i++)
                {
                    if (_teeth[i].NeedToSeal)
                    {
                        sealNecessityTeeth.Add(_teeth[i]);
                        isTreatuarCompleated = false;
                    }

                }
                CurrentMouthStatistics.SetSealNecessityTeeth(sealNecessityTeeth);
                break;
            case MouthStatisticType.LightNecessityTeeth:
                List<Tooth> lightNecessityTeeth = new List<Tooth>();
                for (int i = 0; i < teethCount; i++)
                {
                    if (_teeth[i].NeedToLight)
                    {
                        lightNecessityTeeth.Add(_teeth[i]);
                        isTreatuarCompleated = false;
                    }

                }
                CurrentMouthStatistics.SetLightNecessityTeeth(lightNecessityTeeth);
                break;

            case MouthStatisticType.LivingBacteriums:
                List<Bacterium> livingBacteriums = new List<Bacterium>();
                for (int i = 0; i < _bacteriums.Count; i++)
                {
                    if (_bacteriums[i].IsAlive)
                    {
                        livingBacteriums.Add(_bacteriums[i]);
                        isTreatuarCompleated = false;
                    }
                        
                }
                CurrentMouthStatistics.SetLivingBacteriums(livingBacteriums);
                break;

            case MouthStatisticType.GlobalAnesthesiaPoints:
                List<ParticleSystem> globalAnesthesiaPoints = new List<ParticleSystem>();
                // Unlike CheckGlobalMouthStatistics there is no null guard here, so this case
                // needs SpawnDiseases to have run first.
                for (int i = 0; i < _activeGlobAnesthesiaPoints.Count; i++)
                {
                    if (_activeGlobAnesthesiaPoints[i].gameObject.activeSelf)
                    {
                        globalAnesthesiaPoints.Add(_activeGlobAnesthesiaPoints[i]);
                        isTreatuarCompleated = false;
                    }
                        
                }
                CurrentMouthStatistics.SetGlobalAnesthesiaPoints(globalAnesthesiaPoints);
                break;

            case MouthStatisticType.SmellsClouds:
                List<SmellsCloud> smellsClouds = new List<SmellsCloud>();
                for (int i = 0; i < _smellsCloud.Count; i++)
                {
                    if (_smellsCloud[i].IsSmells)
                    {
                        smellsClouds.Add(_smellsCloud[i]);
                        isTreatuarCompleated = false;
                    }
                        
                }
                CurrentMouthStatistics.SetSmellsClouds(smellsClouds);
                break;
            case MouthStatisticType.DisabledTeeth:
                List<Tooth> disabledTeeth = new List<Tooth>();
                for (int i = 0; i < teethCount; i++)
                {
                    if (_teeth[i].IsDisabled)
                    {
                        disabledTeeth.Add(_teeth[i]);
                        isTreatuarCompleated = false;
                    }
                       
                }
                CurrentMouthStatistics.SetDisabledTeeth(disabledTeeth);
                break;
            case MouthStatisticType.Water:
                // Example: fillAmount 0.6 gives need-water true and a false category flag, so the
                // final flag is false even if every tooth is treated.
                _isNeedWater = _waterIndicator.fillAmount < 1.0f ? true : false;
                isTreatuarCompleated = !_isNeedWater;
                CurrentMouthStatistics.SetWaterNecessity(_isNeedWater);
                break;
            case MouthStatisticType.Salvia:
                isTreatuarCompleated = !_isSalviaInMouth;
                CurrentMouthStatistics.SetSalviaInMouth(_isSalviaInMouth);
                break;
            case MouthStatisticType.Brackets:
                // Reaching this case means the brackets event fired, so the category counts as
                // done and the installed state is stored for good.
                isTreatuarCompleated = true;
                _areBracketsInstalled = true;
                CurrentMouthStatistics.SetAreBracketsInstalled(_areBracketsInstalled);
                break;
            case MouthStatisticType.Full:
                // Replaces the snapshot instance; subscribers holding the old one will not see
                // later per-category changes to it.
                CurrentMouthStatistics = CheckGlobalMouthStatistics();
                isTreatuarCompleated = CurrentMouthStatistics.AreAllDiseasesCaried;
                break;
        }

        // Recomputes the whole mouth just to read its completion flag, then ANDs it with the
        // category flag, so one finished category can never mark the mouth done while others
        // remain.
        CurrentMouthStatistics.SetAllDiseasesCaried(isTreatuarCompleated && CheckGlobalMouthStatistics().AreAllDiseasesCaried);
        if (OnMouthStatisticUpdate != null) OnMouthStatisticUpdate(CurrentMouthStatistics);
    }

    #region HELPER_CONTROLL

    /// <summary>
    /// отображает обратную связь об инструментах что нужно использовать
    /// </summary>
    public void ShowDiseaseHelp(InstrumentType typeOfInstrument)
    {
        if (typeOfInstrument == InstrumentType.GlobalAnesthesia)
        {
            ShowGlobalAnesthesiaHelper();
        }
        else if (typeOfInstrument == InstrumentType.Drill ||
            typeOfInstrument == InstrumentType.SealProbe ||
            typeOfInstrument == InstrumentType.LocalAnesthesia ||
            typeOfInstrument == InstrumentType.Nippers ||
            typeOfInstrument == InstrumentType.Probe)
        {
            switch (typeOfInstrument)
            {
                case InstrumentType.Drill:
                    foreach (Tooth tooth in CurrentMouthStatistics.CariesTeeth)
                    {
                        tooth.ShowHelper(HelperType.Caries);
                    }
                    break;
                case InstrumentType.SealProbe:
                    foreach (Tooth tooth in CurrentMouthStatistics.SealNecessityTeeth)
                    {
                        tooth.ShowHelper(HelperType.Seal);
                    }
                    break;
                case InstrumentType.LocalAnesthesia:
                    foreach (Tooth tooth in CurrentMouthStatistics.BadGumTeeth)
                    {
                        tooth.ShowHelper(HelperType.Gum);
                    }
                    break;
                case InstrumentType.GlobalAnesthesia:
                    ShowGlobalAnesthesiaHelper();
                    break;
                case InstrumentType.Nippers:
                    foreach (Tooth tooth in CurrentMouthStatistics.BlackTeeth)
                    {
                        tooth.ShowBlackTeethHelper();
                    }
                    break;
                // Garbage and scurf teeth both receive the Garbage helper, since the probe handles
                // either.
                case InstrumentType.Probe:
                    foreach (Tooth tooth in CurrentMouthStatistics.GarbageTeeth)
                    {
                        tooth.ShowHelper(HelperType.Garbage);
                    }
                    foreach (Tooth tooth in CurrentMouthStatistics.ScurfTeeth)
                    {
                        tooth.ShowHelper(HelperType.Garbage);
                    }
                    break;
            }
        }
    }


    /// <summary>
    /// Only points whose GameObject is active are played and stopped, so a hidden point stays
    /// silent. The effect runs for a fixed 3 s.
    /// </summary>
    IEnumerator GlobalAnesthesiaHelpCoroutine()
    {
        if(_topAnasthesiaPoint.gameObject.activeSelf) _topAnasthesiaPoint.Play();
        if (_bottomAnasthesiaPoint.gameObject.activeSelf) _bottomAnasthesiaPoint.Play();

        yield return new WaitForSeconds(3.0f);

        if (_topAnasthesiaPoint.gameObject.activeSelf) _topAnasthesiaPoint.Stop();
        if (_bottomAnasthesiaPoint.gameObject.activeSelf) _bottomAnasthesiaPoint.Stop();
    }

    /// <summary>
    /// Stopping the earlier run first means its pending Stop cannot cut a newly started 3 s hint
    /// short.
    /// </summary>
    void ShowGlobalAnesthesiaHelper()
    {
        if (_anesthesiaHelpCoroutine != null)
            StopCoroutine(_anesthesiaHelpCoroutine);
        _anesthesiaHelpCoroutine = StartCoroutine(GlobalAnesthesiaHelpCoroutine());
    }

    #endregion
}
