using System;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;

/// <summary>
/// Anesthesia syringe; the cabinet holds two. The local one (LocalAnesthesia) is dragged onto a bad
/// gum and cures it; the global one (GlobalAnesthesia) is dragged onto each active anesthesia point
/// of the jaws, which the mouth then switches off.
/// </summary>
public class Syringe : BaseInstrument
{
	private bool _isInjecting;

	#region Events
	public delegate void OnSyringeStart();
	public event OnSyringeStart onSyringeStart;

	public delegate void OnInjectStart();
	public event OnInjectStart onInjectStart;

	public Action<GameObject> OnGloalAnesthesiaInjected;
	#endregion

	private bool IsGlobal => TypeOfInstrument == InstrumentType.GlobalAnesthesia;

	#region Basement
	protected override void Initialization()
	{
		_touchOffset = -0.7f;
	}

	protected override void OnActivate()
	{
		SpeakTutorial(IsGlobal ? "r-34" : "r-25");
	}

	protected override void OnDragBegin()
	{
		if (onSyringeStart != null)
		{
			onSyringeStart();
		}

		CallHelper();
	}
	#endregion

	/// <summary>
	/// Only a held syringe injects, one place at a time. A Gum collider takes the local one, an
	/// anesthesia point (its ParticleSystem) still pending takes the global one.
	/// </summary>
	void OnTriggerStay2D(Collider2D coll)
	{
		if (TreatmentState != TreatmentState.Moving || _isInjecting)
			return;

		if (IsGlobal)
		{
			var point = coll.GetComponent<ParticleSystem>();
			if (point != null && _currentMouthStatistic.GlobalAnesthesiaPoints.Contains(point))
			{
				Inject(() =>
				{
					// The point is switched off first, so the report already counts it as done.
					if (OnGloalAnesthesiaInjected != null)
						OnGloalAnesthesiaInjected(point.gameObject);
					if (OnTreatmentEnd != null)
						OnTreatmentEnd(MouthStatisticType.GlobalAnesthesiaPoints);
				});
			}
		}
		else
		{
			var gum = coll.GetComponent<Gum>();
			if (gum != null && gum.AttachedTooth != null && gum.AttachedTooth.IsBadGum)
			{
				Inject(() =>
				{
					gum.AttachedTooth.CureGum();
					if (OnTreatmentEnd != null)
						OnTreatmentEnd(MouthStatisticType.BadGumTeeth);
				});
			}
		}
	}

	/// <summary>
	/// The syringe stays still for one second of shaking while it injects, then follows the finger
	/// again and the injection takes effect.
	/// </summary>
	private void Inject(Action onInjected)
	{
		_isInjecting = true;
		TreatmentState = TreatmentState.Treating;

		if (onInjectStart != null)
		{
			onInjectStart();
		}

		AudioController.PlaySound("Injection", StreamGroup.FX);

		transform.DOShakePosition(1f, new Vector2(0.03f, 0.03f), 10, 90, false).OnComplete(() =>
		{
			_isInjecting = false;
			TreatmentState = TreatmentState.Moving;
			onInjected();
		});
	}

	/// <summary>
	/// Needed while bad gums (local) or active anesthesia points (global) remain, usable once the
	/// saliva is gone. With nothing left it ends, unless it is already not available.
	/// </summary>
	public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
	{
		var isSomethingToTreat = IsGlobal
			? _currentMouthStatistic.GlobalAnesthesiaPoints.Count > 0
			: _currentMouthStatistic.BadGumTeeth.Count > 0;

		return SetNecessity(isSomethingToTreat, !_currentMouthStatistic.IsSalviaInMouth);
	}

	public override void HideInstrument()
	{
		SlideTrayAway();
	}
}
