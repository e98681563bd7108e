using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The magnifier ("Lupa" on the bill). Laid on the mouth, it shows the bacteria and sets them
/// moving; each tap on one kills it, and once none lives the treatment is reported.
/// </summary>
public class Dandruff : BaseInstrument
{
	[SerializeField] private Transform _placeInMouth;

	private List<Bacterium> _bacteriums;

	/// <summary>
	/// Receives every spawned bacterium before InitInstrument runs.
	/// </summary>
	public void SetBacteriums(List<Bacterium> bacteriums)
	{
		_bacteriums = bacteriums;

		foreach (var bacterium in _bacteriums)
		{
			bacterium.OnBacteriumKill += BacteriumKillHolder;
		}
	}

	#region Basement
	protected override void Initialization()
	{
		_touchOffset = -0.7f;
	}

	protected override void OnActivate()
	{
		SpeakTutorial("r-33");
	}

	/// <summary>
	/// Within one unit of its place in the mouth the magnifier stops following the finger, settles
	/// there and stays after the release. Its collider goes off, so taps reach the bacteria.
	/// </summary>
	protected override void OnDrag()
	{
		if (TreatmentState != TreatmentState.Moving)
			return;

		if ((transform.position - _placeInMouth.position).sqrMagnitude < 1f)
		{
			TreatmentState = TreatmentState.OnMouth;
			_collider.enabled = false;
			transform.DOMove(_placeInMouth.position, 0.3f);
			ShowBacteriums();
		}
	}
	#endregion

	private void ShowBacteriums()
	{
		foreach (var bacterium in _bacteriums)
		{
			if (bacterium.IsAlive)
			{
				bacterium.gameObject.SetActive(true);
				bacterium.StartMoving();
			}
		}
	}

	private void BacteriumKillHolder()
	{
		if (_bacteriums.TrueForAll(bacterium => !bacterium.IsAlive) && OnTreatmentEnd != null)
		{
			OnTreatmentEnd(MouthStatisticType.LivingBacteriums);
		}
	}

	/// <summary>
	/// Needed while bacteria live, usable once no saliva or water need is left. With none left it
	/// ends, unless it is already not available.
	/// </summary>
	public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
	{
		return SetNecessity(_currentMouthStatistic.LivingBacteriums.Count > 0, !_currentMouthStatistic.IsSalviaInMouth && !_currentMouthStatistic.IsNeedWater);
	}

	public override void HideInstrument()
	{
		SlideTrayAway();
	}
}
