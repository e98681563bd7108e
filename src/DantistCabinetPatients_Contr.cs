using UnityEngine;

/// <summary>
/// The bill after the treatment: Hippy reads out the price list as it comes down.
/// </summary>
public class DantistCabinetPatients_Contr : MonoBehaviour
{
	[SerializeField] private HippySpeaker _hippySpeaker;
	[SerializeField] private Price _price;

	void Awake()
	{
		// HippySpeaker.Start needs its animator, so it is initialized before any Start runs.
		_hippySpeaker.InitHippySpeaker();
	}

	void Start()
	{
		_price.OnPriceSpeaked += _hippySpeaker.Speak;
		_price.InitPriceList();
		_price.ShowPrice();
	}
}
