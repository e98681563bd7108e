/*
 * Builds and shows a price list from the disease counts stored in BufferManager. InitPriceList
 * records the start position, hooks up the hide button and calls SetPositions. For each disease
 * that is present, SetPositions activates an item, places it at the next free slot, adds to the
 * total and queues spoken phrases. Unless the cabinet value is "Start", the brackets row and the
 * total row are always added. ShowPrice tweens the list in and hands the phrases to
 * OnPriceSpeaked, and HidePrice moves it back once and then raises OnPriceHidden.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using OBTAVEL;

public class Price : MonoBehaviour
{
    [Header("Audio")]
    public string[] Nums;
    public string Brush;
    public string Spray;
    public string Lupa;
    public string Stone;
    public string Crushed;
    public string Syringe;
    public string Seal;
    public string Parts;
    public string Brackets;

    private List<SpeechPhrase> _phrases;
    public GameObject btn_next;
    public GameObject btn_pos;
    [Header("Other fields")]
    [SerializeField] private List<Sprite> Numbers;
    [SerializeField] private List<Transform> Positions;
    [SerializeField] private List<Transform> Items;

    [SerializeField] private SpriteRenderer _fader;
    [SerializeField] private Transform _priceDisplayPos;
    [SerializeField] private NonCanvasButton _hidePriceButton;
    /// <summary>
    /// _currentPosition indexes the next free slot in Positions, and _totalPrice accumulates every
    /// priced item. Neither is reset, so both carry over if SetPositions runs again.
    /// </summary>
    private int _currentPosition;
    private int _totalPrice;
    private Vector3 _priceStartPos;
    public NonCanvasButton HidenPriceButton => _hidePriceButton;
    private bool _isHidden;
    private Dictionary<Disease, int> SpawnedDesease;

    public System.Action OnPriceHidden;
    public System.Action<List<SpeechPhrase>, System.Action> OnPriceSpeaked;

    private Coroutine tempCoroutine;
    private Coroutine lastSpeechCoroutine;

   public GameObject pauseButton;

    public void InitPriceList()
    {
        _priceStartPos = transform.position;
        _hidePriceButton.OnButtonClicked += HidePrice;
        SetPositions();
    }

    public void SetPositions()
    {
        // When BufferManagerVars.Cabitet holds "Start", nothing is placed and _phrases stays
        // unassigned.
        if (OBTAVEL.BufferManager.GetVar<string>(OBTAVEL.BufferManagerVars.Cabitet) == "Start")
            return;

        _phrases = new List<SpeechPhrase>();

        SpawnedDesease = BufferManager.GetVar<Dictionary<Disease, int>>(BufferManagerVars.Deseases);

        if (GetNumOfDesease(Disease.Yellow) > 0)
        {
            SetInList(0, 2);
            _phrases.Add(new SpeechPhrase(Brush));
        }

        if (GetNumOfDesease(Disease.Smell) > 0)
        {
            SetInList(1, 3);
            _phrases.Add(new SpeechPhrase(Spray));
        }

        if (GetNumOfDesease(Disease.Bacteries) > 0)
        {
            SetInList(2, 1);
            _phrases.Add(new SpeechPhrase(Lupa));
        }
        if (GetNumOfDesease(Disease.Scurf) > 0)
        {
            // A counted item charges price times count, and the count also selects the Nums clip
            // that is spoken after the item's phrase.
            SetInList(3, 2, GetNumOfDesease(Disease.Scurf));
            _phrases.Add(new SpeechPhrase(Stone));
            _phrases.Add(new SpeechPhrase(Nums[GetNumOfDesease(Disease.Scurf)]));
        }
        
        if (GetNumOfDesease(Disease.Black) > 0)
        {
            SetInList(4, 4, GetNumOfDesease(Disease.Black));
            _phrases.Add(new SpeechPhrase(Crushed));
            _phrases.Add(new SpeechPhrase(Nums[GetNumOfDesease(Disease.Black)]));
        }
        if (GetNumOfDesease(Disease.Caries) > 0)
        {
            int CarriesAdd = 1;
            if (GetNumOfDesease(Disease.Caries) > 1)
                CarriesAdd = 2;
            // The count for this item is the Black count plus 1 for a single caries tooth, or plus
            // 2 for more than one. With 2 black teeth and 3 caries teeth it is 2 + 2 = 4, which
            // adds 1 × 4 to the total.
            SetInList(5, 1, GetNumOfDesease(Disease.Black) + CarriesAdd);
            _phrases.Add(new SpeechPhrase(Syringe));
            _phrases.Add(new SpeechPhrase(Nums[GetNumOfDesease(Disease.Black) + CarriesAdd]));
        }
        if (GetNumOfDesease(Disease.Caries) > 0)
        {
            SetInList(6, 3, GetNumOfDesease(Disease.Caries));
            _phrases.Add(new SpeechPhrase(Seal));
            _phrases.Add(new SpeechPhrase(Nums[GetNumOfDesease(Disease.Caries)]));
        }

        if (GetNumOfDesease(Disease.Broken) > 0)
        {
            SetInList(7, 3, GetNumOfDesease(Disease.Broken));
            _phrases.Add(new SpeechPhrase(Parts));
            _phrases.Add(new SpeechPhrase(Nums[GetNumOfDesease(Disease.Broken)]));
        }

        // Брекеты
        SetInList(8, 5);
        // The brackets row is listed regardless of counts and adds 5 to the total just above. Its
        // phrase is followed by the fixed "r-66" phrase.
        _phrases.Add(new SpeechPhrase(Brackets));
        _phrases.Add(new SpeechPhrase("r-66"));
        // \Брекеты
        //Цена за пп
        SetInList(9);

        // \Цена за пп

        SetFinaly();


    }

    /// <summary>
    /// A disease missing from the dictionary reads as 0, because TryGetValue leaves count at its
    /// default on a miss. Counts above 9 are capped so they index the Numbers sprites and Nums
    /// clips up to 9.
    /// </summary>
    int GetNumOfDesease(Disease type)
    {
        int count = 0;
        SpawnedDesease.TryGetValue(type, out count);
        if (count > 9) { count = 9; }
        return count;
    }

    /// <summary>
    /// This overload only places the item, with no price and no digits; it is used for the total
    /// row.
    /// </summary>
    private void SetInList(int instrumentsIndex)
    {
        Items[instrumentsIndex].gameObject.SetActive(true);
        Items[instrumentsIndex].position = Positions[_currentPosition].position;
        _currentPosition++;
    }

    private void SetInList(int instrumentsIndex, int price)
    {
        Items[instrumentsIndex].gameObject.SetActive(true);
        Items[instrumentsIndex].position = Positions[_currentPosition].position;
        _currentPosition++;
        _totalPrice += price;
        // Child 0 shows the unit price as one digit sprite, so price must be a valid Numbers
        // index.
        Items[instrumentsIndex].GetChild(0).GetComponent<SpriteRenderer>().sprite = Numbers[price];
    }
    private void SetInList(int instrumentsIndex, int price, int count)
    {
        Items[instrumentsIndex].gameObject.SetActive(true);
        Items[instrumentsIndex].position = Positions[_currentPosition].position;
        _currentPosition++;
        if (count > 9) { count = 9; }
        _totalPrice += price * count;
        Items[instrumentsIndex].GetChild(0).GetComponent<SpriteRenderer>().sprite = Numbers[price];
        // Child 1 shows the capped count digit, next to the price digit on child 0.
        Items[instrumentsIndex].GetChild(1).GetComponent<SpriteRenderer>().sprite = Numbers[count];
    }

    /// <summary>
    /// Writes _totalPrice as up to three digit sprites on children 0 to 2 of item 9 and hides the
    /// unused trailing children. For example, 7 shows only child 0, 42 sets child 0 to 4 and child
    /// 1 to 2, and 135 sets 1, 3 and 5.
    /// </summary>
    private void SetFinaly()
    {
        if (_totalPrice < 10)
        {
            Items[9].GetChild(2).gameObject.SetActive(false);
            Items[9].GetChild(1).gameObject.SetActive(false);
            Items[9].GetChild(0).GetComponent<SpriteRenderer>().sprite = Numbers[_totalPrice];
        }
        else if (_totalPrice < 100)
        {
            Items[9].GetChild(2).gameObject.SetActive(false);
            Items[9].GetChild(1).GetComponent<SpriteRenderer>().sprite = Numbers[_totalPrice % 10];
            Items[9].GetChild(0).GetComponent<SpriteRenderer>().sprite = Numbers[_totalPrice / 10];
        }
        else
        {
            Items[9].GetChild(2).GetComponent<SpriteRenderer>().sprite = Numbers[_totalPrice % 10];
            Items[9].GetChild(1).GetComponent<SpriteRenderer>().sprite = Numbers[_totalPrice / 10 % 10];
            Items[9].GetChild(0).GetComponent<SpriteRenderer>().sprite = Numbers[_totalPrice / 100];
        }
         
       
    }

    public void ShowPrice()
    {
        pauseButton.SetActive(false);
        _fader.enabled = true;

       // The appearance sound starts 1 second into the 2-second slide-in.
       DOVirtual.DelayedCall(1f, () => { OBTAVEL.AudioController.PlaySound("Poyav zyita", StreamGroup.FX); });
          transform.DOMove(_priceDisplayPos.position, 2)
            .SetEase(Ease.OutBounce).OnComplete(() =>
            {
                //аудио озвучка цены
                OnPriceSpeaked?.Invoke(_phrases, null);
                // Pulsing starts only after the list has landed, right after the phrases are
                // handed to OnPriceSpeaked with a null callback.
                _hidePriceButton.Scaling();
            });
        btn_next.transform.DOMove(btn_pos.transform.position, 2);
    }

    public void HidePrice()
    {
        // _isHidden is never cleared, so only the first call hides the list; later clicks return
        // here.
        if (_isHidden) return;
        _isHidden = true;

        pauseButton.SetActive(true);
        // The pause button comes back at once, while the fader and the slide-back wait 0.8
        // seconds.
        DOVirtual.DelayedCall(0.8f, MovePriceBack);
    }

      void MovePriceBack()
    {
        _fader.enabled = false;
        transform.DOMove(_priceStartPos, 1.5f)
            .SetEase(Ease.InCubic).OnComplete(() =>
            {
                OnPriceHidden?.Invoke();
            });
    }
}
