/*
 * Holds the defect and treatment state of one tooth and drives its visuals, sounds and helper
 * hints. Set and Activate methods mark a defect and either change the tooth's look or switch on
 * the matching component. Most treatment methods clear a flag, stop any running hint and raise
 * OnToothModified with the statistic they affect. InitTooth must run before any method that
 * touches the sprite renderer, because it caches that renderer and the healthy sprite. LightSeal,
 * LightBrokenPart and CleanTooth advance by Time.deltaTime and finish only after repeated calls,
 * while implants and broken fragments arrive through trigger contacts.
 */
using System.Collections;
using DG.Tweening;
using OBTAVEL.Audio;
using UnityEngine;

public class Tooth : MonoBehaviour
{
    [SerializeField] GameObject partOfTooth;
    [SerializeField] int _toothIndex;
    [SerializeField] ParentJaw _parentJaw;
    [SerializeField] GameObject _brokenToothPart;
    [SerializeField] Sprite _brokenToothSprite;
    [SerializeField] SpriteRenderer _sealedTooth;
    [SerializeField] GameObject _blackToothHelper;
    [SerializeField] Gum _gum;
    [SerializeField] Garbage _garbage;
    [SerializeField] Caries _caries;
    [SerializeField] SealState _seal;
    [SerializeField] ParticleSystem _helperParticle;
    [SerializeField] Transform _nippersTarget;
    public GameObject BrokenPart => _brokenToothPart;
    public Transform NippersTarget => _nippersTarget;
    public int ToothIndex => _toothIndex;
    public bool IsBlack { get; set; }
    public bool IsBroken { get; set; }
    public bool IsBadGum { get; set; }
    public bool IsDisabled { get; set; }
    public bool IsYellow { get; set; }
    public bool IsCaries { get; set; }
    public bool IsGarbage { get; set; }
    public bool IsScurf { get; set; }
    public bool NeedToSeal { get; set; }
    public bool NeedToLight { get; set; }
    public bool IsNeedToImplant { get; set; }
    public bool NecessityToZoom { get; private set; }
    public ParentJaw ParentJaw => _parentJaw;

    private SpriteRenderer _spriteRenderer;
    private Sprite _healthyToothSprite;
    /// <summary>
    /// These colors are applied to the tooth's SpriteRenderer; CleanTooth steps through
    /// _whiteMoreColor_1 and _whiteMoreColor_2 to _whiteColor, and HideAway restores _whiteColor.
    /// </summary>
    private Color32 _whiteColor = new Color32(225, 225, 225, 255);
    private Color32 _yellowColor = new Color32(216, 234, 177, 255);
    private Color32 _whiteMoreColor_1 = new Color32(221, 238, 185, 255);
    private Color32 _whiteMoreColor_2 = new Color32(236, 245, 214, 255);
    private Color32 _blackColor = new Color32(63, 63, 63, 255);

    // Прогресс отбеливания зуба
    public float _whiteValue;
    /// <summary>
    /// Whitening rate per second, drawn in InitTooth between 0.3 and 0.4.
    /// </summary>
    private float _whiteMultiplyDelta;

    /// <summary>
    /// Looping fade started by ShowBrokenToothHelper, kept so AddBrokenPart can kill it.
    /// </summary>
    private Tween _sealedToothHelper;
    /// <summary>
    /// Alpha removed per second from the seal in LightSeal.
    /// </summary>
    private float _sealLightDelta = 1.5f;
    /// <summary>
    /// Per-channel change per second when blending the broken-part overlay toward the tooth color.
    /// </summary>
    private float _toothLightDelta = 0.2f; 

    private string _collTag;

    public delegate void OnDrokenTooth();
    public event OnDrokenTooth onBrokenTooth;

    /// <summary>
    /// Set in InitTooth; HideAway moves the tooth back here after its drop animation.
    /// </summary>
    private Vector2 _startPosition;
    private bool _blackTeethHelperIsShown;

    /// <summary>
    /// Raised with the statistic a finished treatment changed; null-checked before each call.
    /// </summary>
    public System.Action<MouthStatisticType> OnToothModified;
    /// <summary>
    /// Handle of the running PlayHelperParticle coroutine, stopped by treatment methods together
    /// with the particle.
    /// </summary>
    private Coroutine _helperCoroutine;

    void Start()
    {
        // Places the overlay sprite exactly over the tooth so the broken-part helper and patch
        // line up.
        _sealedTooth.transform.position = transform.position;
        _sealedTooth.transform.rotation = transform.rotation;

    }
    // Началиная инициализация Зубов
    public void InitTooth ()
    {
        // Определяем скорость отбеливания зуба
        _whiteMultiplyDelta = Random.Range (0.3f, 0.4f);
        // Записываем изначальное расположение зубов
        _startPosition = transform.position;
        // Берём информацию индификации зуба из тэга
        int _indexInfo = int.Parse (gameObject.tag.Substring (6));
        //  Получаем SpriteRenderer зуба
        _spriteRenderer = GetComponent<SpriteRenderer> ();
        //  Сохраняем основной вид зуба
        _healthyToothSprite = _spriteRenderer.sprite;
    }

    #region Set Teeth Methods
    /// <summary>
    /// Clearing the sprite hides the tooth body until LightBrokenPart or ImplantInstallation puts
    /// the cached healthy sprite back.
    /// </summary>
    public void SetBroken ()
    {
        IsBroken = true;
        //  Убираем спрайт сломанного зуба
        _spriteRenderer.sprite = null;

        // Делегат, происходящий, когда один зуб сломан
        if (onBrokenTooth != null)
            onBrokenTooth ();
    }

    public void SetCaries ()
    {
        _caries.ActivateCaries (this);
        IsCaries = true;
        // Помечаем необходимость зума
        NecessityToZoom = true;
    }

    /// <summary>
    /// Layer 25 is also set by AddBrokenPart and changed to 11 by LightBrokenPart.
    /// </summary>
    public void SetBlack ()
    {
        // Устанавливаем дефект чёрного зуба и плохих дёсен
        IsBadGum = true;
        IsBlack = true;
        // Устанавливаем цвет чёрного зуба
        _spriteRenderer.color = _blackColor;
        // Изменяем слой у зуба
        gameObject.layer = 25;
        // Прикрепляем зуб к плохим дёснам
        _gum.InitGum (this);
    }

    public void SetYellow ()
    {
        // Устанавливаем дефект жёлтого зуба
        IsYellow = true;
        // Устанавливаем цвет жёлтого зуба
        _spriteRenderer.color = _yellowColor;
    }

    public void ActivateGarbage ()
    {
        // Привязываем мусор к зубу
        _garbage.ActivateGarbage (this);

        // Запись типа дефекта в зубах
        if(_garbage.GarbageType == GarbageType.Garbage)
        {
            IsGarbage = true;
            IsScurf = false;
        }
        else
        {
            IsGarbage = false;
            IsScurf = true;
        }
    }

    public void ActivateScurf()
    {
        // Устанавливаем тип дефекта как остатки пищи
        IsGarbage = true;

        // Привязываем остатки пищи к зубам
        _garbage.ActivateGarbage(this);
    }
    #endregion

    #region Remove Defects

    /// <summary>
    /// Both branches run the same completion steps; with withTween they wait until the caries
    /// sprite has faded to alpha 0.2 over duration seconds. Completion hands the tooth to the seal
    /// stage by activating _seal and setting NeedToSeal.
    /// </summary>
    public void RemoveCaries (bool withTween, float duration = 1f)
    {
        // Stops the helper and its coroutine before treatment, so the hint does not reposition the
        // particle afterwards.
        _helperParticle.Stop ();
        if (_helperCoroutine != null)
            StopCoroutine (_helperCoroutine);

        if (!withTween)
        {
            // Убираем кариес Зуба
            IsCaries = false;
            // Деактивируем спрайт кариеса
            _caries.DeactivateCaries ();
            _seal.Activate(this);
            // Помечаем, что зуб нужно залепить
            NeedToSeal = true;
            AudioControllerBase.StopSound("drill");
            OBTAVEL.AudioController.PlaySound ("TreatmentEnd");
            if (OnToothModified != null)
                OnToothModified(MouthStatisticType.SealNecessityTeeth);
        }
        else
        {
            //  Анимируем исчезновение кариеса на зубе
            _caries.GetComponent<SpriteRenderer> ().DOFade (0.2f, duration).OnComplete (delegate {
                // Убираем кариес Зуба
                IsCaries = false;
                // Деактивируем спрайт кариеса
                _caries.DeactivateCaries ();
                _seal.Activate(this);
                // Помечаем, что зуб нужно залепить
                NeedToSeal = true;
                AudioControllerBase.StopSound("drill");
                OBTAVEL.AudioController.PlaySound ("TreatmentEnd");
                if (OnToothModified != null)
                    OnToothModified (MouthStatisticType.SealNecessityTeeth);

            });
        }
    }

    public void RemoveGarbage (GarbageType typeOfRemovedGarbage)
    {
        _helperParticle.Stop ();
        if (_helperCoroutine != null)
            StopCoroutine (_helperCoroutine);

        // Убираем дефекты остатков пищи и мусора
        IsGarbage = false;
        IsScurf = false;
        // Деактивируем дефекты остатков пищи и мусора
        _garbage.DeactivateGarbage ();

        // The statistic follows the argument, not the flags cleared above.
        if (typeOfRemovedGarbage == GarbageType.Garbage)
        {
            if (OnToothModified != null)
                OnToothModified (MouthStatisticType.GarbageTeeth);
        }
        else
        {
            if (OnToothModified != null)
                OnToothModified (MouthStatisticType.Scurf);
        }

    }

    /// <summary>
    /// Moves the tooth from the seal stage to the light stage, which LightSeal then completes.
    /// </summary>
    public void AddSeal ()
    {
        _helperParticle.Stop ();
        if (_helperCoroutine != null)
            StopCoroutine (_helperCoroutine);

        NeedToSeal = false;
        NeedToLight = true;
        OBTAVEL.AudioController.PlaySound ("Вставляем кусочек зуба");
        if (OnToothModified != null)
            OnToothModified (MouthStatisticType.Full);
    }

    /// <summary>
    /// Runs when a matching fragment touches the tooth; shows the overlay in opaque white, which
    /// LightBrokenPart then blends into the tooth color.
    /// </summary>
    public void AddBrokenPart ()
    {
        _helperParticle.Stop ();
        if (_helperCoroutine != null)
            StopCoroutine (_helperCoroutine);

        gameObject.layer = 25;

        // Stops the endless pulse from ShowBrokenToothHelper so it cannot override the white color
        // set next.
        if (_sealedToothHelper != null)
            _sealedToothHelper.Kill ();

        _sealedTooth.color = Color.white;
        _sealedTooth.gameObject.SetActive (true);
        NeedToLight = true;
        OBTAVEL.AudioController.PlaySound ("TreatmentEnd");

        if (OnToothModified != null)
            OnToothModified (MouthStatisticType.LightNecessityTeeth);
    }
    #endregion

    #region Lights
    /// <summary>
    /// Meant for repeated per-frame calls: each call lowers the seal's alpha by _sealLightDelta
    /// times deltaTime, so a fully opaque seal reaches alpha 0 after about 0.67 seconds of calls.
    /// Completion happens on the first call that finds the seal's color equal to
    /// _seal.LightedColor.
    /// </summary>
    public void LightSeal ()
    {

        _helperParticle.Stop ();
        if (_helperCoroutine != null)
            StopCoroutine (_helperCoroutine);

        if (_seal.SpRenderer.color != _seal.LightedColor)
        {
            
            _seal.SpRenderer.color = new Color (_seal.SpRenderer.color.r, _seal.SpRenderer.color.g, _seal.SpRenderer.color.b,  Mathf.MoveTowards(_seal.SpRenderer.color.a, 0, _sealLightDelta * Time.deltaTime));
        } 
        else
        {
            _seal.gameObject.SetActive (false);
            NeedToLight = false;
            OBTAVEL.AudioController.PlaySound ("TreatmentEnd");
            if (OnToothModified != null)
                OnToothModified (MouthStatisticType.Full);
        }
    }

    /// <summary>
    /// Each call moves every channel of the overlay toward the tooth's current color by at most 0.2
    /// times deltaTime. Example: from white 1.0 to _whiteColor's 225/255 ≈ 0.882 the gap is 0.118,
    /// about 0.59 seconds of calls. Once the colors match, the tooth is restored and the overlay
    /// hidden.
    /// </summary>
    public void LightBrokenPart ()
    {
        _helperParticle.Stop ();
        if (_helperCoroutine != null)
            StopCoroutine (_helperCoroutine);

        if (_sealedTooth.color != _spriteRenderer.color)
            _sealedTooth.color = new Color (
                Mathf.MoveTowards (_sealedTooth.color.r, _spriteRenderer.color.r, _toothLightDelta * Time.deltaTime),
                Mathf.MoveTowards (_sealedTooth.color.g, _spriteRenderer.color.g, _toothLightDelta * Time.deltaTime),
                Mathf.MoveTowards (_sealedTooth.color.b, _spriteRenderer.color.b, _toothLightDelta * Time.deltaTime),
                Mathf.MoveTowards (_sealedTooth.color.a, _spriteRenderer.color.a, _toothLightDelta * Time.deltaTime)
            );
        else
        {
            IsBroken = false;
            NeedToLight = false;
            gameObject.layer = 11;
            _sealedTooth.gameObject.SetActive (false);
            OBTAVEL.AudioController.PlaySound ("TreatmentEnd");
            _spriteRenderer.sprite = _healthyToothSprite;
            if (OnToothModified != null)
                OnToothModified (MouthStatisticType.Full);
        }
    }
    #endregion


    #region  Implants

    // Установка Импланта
    public void ImplantInstallation ()
    {
        // Reached from OnTriggerEnter2D when an implant with this tooth's index is dropped on a
        // disabled tooth; it reverses what HideAway did.
        IsNeedToImplant = false;
        _helperParticle.Stop ();
        if (_helperCoroutine != null)
            StopCoroutine (_helperCoroutine);

        OBTAVEL.AudioController.PlaySound ("Вставляем кусочек зуба");
        _spriteRenderer.sprite = _healthyToothSprite;
        _spriteRenderer.enabled = true;
        IsDisabled = false;
        OBTAVEL.AudioController.PlaySound ("TreatmentEnd");

        if (OnToothModified != null)
            OnToothModified (MouthStatisticType.DisabledTeeth);
    }
    #endregion

    #region Gums
    /// <summary>
    /// Unlike the other treatments this raises no OnToothModified. Clearing IsBadGum is required
    /// before OnTriggerEnter2D accepts an implant.
    /// </summary>
    public void CureGum ()
    {
        _helperParticle.Stop ();
        if (_helperCoroutine != null)
            StopCoroutine (_helperCoroutine);

        // Убираем дефект плохих дёсен
        IsBadGum = false;
        // Деактивируем спрайт плохих дёсен
        _gum.DeactivateGum ();

        OBTAVEL.AudioController.PlaySound ("TreatmentEnd");
    }
    #endregion

    #region  White

    // Постепенно отбеливаем жёлтый зуб
    public void CleanTooth ()
    {
        // Meant for per-frame calls while whitening. Example: at rate 0.35, _whiteValue passes 0.1
        // after about 0.29 s, 0.2 after 0.57 s and 0.3 after 0.86 s of calls. Values exactly on
        // 0.1 or 0.2 keep the previous color, and once finished IsYellow is false, so later calls
        // do nothing.
        if (IsYellow)
        {
            _whiteValue += Time.deltaTime * _whiteMultiplyDelta;
            if (_whiteValue > 0.1f && _whiteValue < 0.2f)
            {
                _spriteRenderer.color = _whiteMoreColor_1;
            }
            else if (_whiteValue > 0.2f && _whiteValue < 0.3f)
            {
                _spriteRenderer.color = _whiteMoreColor_2;
            }
            else if (_whiteValue > 0.3f)
            {
                IsYellow = false;
                _spriteRenderer.color = _whiteColor;
                OBTAVEL.AudioController.PlaySound ("TreatmentEnd");
                if (OnToothModified != null)
                    OnToothModified (MouthStatisticType.YellowTeeth);
            }
        }
            
    }
    #endregion

    #region  Black 

    // Убираем чёрный зуб после лечения
    public void HideAway ()
    {
        // Flags the tooth as removed and needing an implant, then drops it to world y -6 over 0.5
        // s on the "God" sorting layer. The callback hides it and resets position, sorting layer
        // and color so an implant can later reuse the same renderer.
        _helperParticle.Stop ();
        if (_helperCoroutine != null)
            StopCoroutine (_helperCoroutine);

        _spriteRenderer.sortingLayerName = "God";
        IsDisabled = true;
        IsBlack = false;
        IsNeedToImplant = true;

        if (OnToothModified != null)
            OnToothModified (MouthStatisticType.BlackTeeth);

        OBTAVEL.AudioController.PlaySound ("TreatmentEnd");
        transform.DOMoveY (-6, 0.5f, false).OnComplete (delegate
        {
            _spriteRenderer.enabled = false;
            transform.position = _startPosition;
            _spriteRenderer.sortingLayerName = "Default";

            // Возвращаем зубу белый цвет
            _spriteRenderer.color = _whiteColor;
        });
    }
    #endregion

    /// <summary>
    /// Only one branch can run: a broken tooth accepts a fragment; otherwise a disabled tooth whose
    /// gum is cured and whose black flag is cleared accepts an implant.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D coll)
    {
        //  Проверка, что зуб сломан
        if (IsBroken)
        {
            //  Если цепляет осколок сломанного зуба
            if (coll.tag.Contains ("Part"))
            {
                //  Компонент осколка сломанного зуба
                MovableObject part = coll.GetComponent<MovableObject> ();

                // A fragment is taken only when its OnRoad flag is false and its PartIndex equals
                // this tooth's index; it is hidden rather than destroyed.
                if (!part.OnRoad && part.PartIndex == _toothIndex)
                {
                    part.gameObject.SetActive (false);
                    AddBrokenPart ();
                }
            }
        }
        // Проверка, что зуб имеет дефект типа Disabled
        else if (IsDisabled && !IsBadGum && !IsBlack)
        {
            if (coll.gameObject.layer == 14 && coll.tag == "Implant")
            {
                ImplantMovable implant = coll.GetComponent<ImplantMovable> ();
                // As with fragments, an implant counts only when not OnRoad and when its
                // ImplantIndex matches; it is deactivated, not destroyed.
                if (!implant.OnRoad && implant.ImplantIndex == _toothIndex)
                {

                    coll.gameObject.SetActive (false);
                    ImplantInstallation ();
                }
            }
        }
    }

    /// <summary>
    /// Shows the overlay as a translucent ghost pulsing between alpha 0.3 and 0.7, one second per
    /// direction, looping until AddBrokenPart kills it.
    /// </summary>
    public void ShowBrokenToothHelper ()
    {
        _sealedTooth.color = new Color (1, 1, 1, 0.3f);
        _sealedTooth.gameObject.SetActive (true);
        _sealedToothHelper = _sealedTooth.DOFade (0.7f, 1f).SetEase (Ease.Linear).SetLoops (-1, LoopType.Yoyo);
    }

    /// <summary>
    /// The flag blocks overlapping pulses; the tween grows the helper to 1.08 times its scale over
    /// 0.8 s, twice, then restores the saved scale and hides it.
    /// </summary>
    public void ShowBlackTeethHelper ()
    {
        if (!_blackTeethHelperIsShown)
        {
            _blackTeethHelperIsShown = true;
            _blackToothHelper.SetActive (true);
            var helperStartScale = _blackToothHelper.transform.localScale;
            _blackToothHelper.transform.DOScale (helperStartScale * 1.08f, 0.8f).SetLoops (2).OnComplete (() =>
            {
                _blackTeethHelperIsShown = false;
                _blackToothHelper.transform.localScale = helperStartScale;
                _blackToothHelper.SetActive (false);
            });
        }
    }

    /// <summary>
    /// Caries and Seal hints use a particle size multiplier of 1 and Garbage and Gum use 3, keeping
    /// the existing curve; writing through the module copy changes the live particle system. The
    /// coroutine handle is stored so treatment methods can stop it.
    /// </summary>
    public void ShowHelper (HelperType helperType)
    {
        var _sizeOverLifetime = _helperParticle.sizeOverLifetime;
        var _particleCurve = _helperParticle.sizeOverLifetime.size.curve;
        switch (helperType)
        {
        case HelperType.Caries:
            _sizeOverLifetime.size = new ParticleSystem.MinMaxCurve(1, _particleCurve);
            _helperCoroutine = StartCoroutine (PlayHelperParticle (_caries.transform.position));
            break;
        case HelperType.Seal:
            _sizeOverLifetime.size = new ParticleSystem.MinMaxCurve(1, _particleCurve);
            _helperCoroutine = StartCoroutine (PlayHelperParticle (_seal.transform.position));
            break;
        case HelperType.Garbage:
            _sizeOverLifetime.size = new ParticleSystem.MinMaxCurve(3, _particleCurve);
            _helperCoroutine = StartCoroutine (PlayHelperParticle (_garbage.transform.position));
            break;
        case HelperType.Gum:
            _sizeOverLifetime.size = new ParticleSystem.MinMaxCurve(3, _particleCurve);
            _helperCoroutine = StartCoroutine (PlayHelperParticle (_gum.transform.position));
            break;
        case HelperType.BlackTooth:
            ShowBlackTeethHelper ();
            break;
        }
    }

    /// <summary>
    /// Plays the looping particle at the given point for three seconds, then disables it; a
    /// treatment that stops the coroutine earlier skips this cleanup and calls Stop instead.
    /// </summary>
    IEnumerator PlayHelperParticle (Vector3 helperPos)
    {
        _helperParticle.loop = true;
        _helperParticle.transform.position = helperPos;
        _helperParticle.gameObject.SetActive (true);
        _helperParticle.Play ();
        yield return new WaitForSeconds (3f);
        _helperParticle.loop = false;
        _helperParticle.gameObject.SetActive (false);
    }
}
