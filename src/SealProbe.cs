using System;
using OBTAVEL.Audio;
using UnityEngine;

/// <summary>
/// Takes the filling material from SealMaterial and puts it into a drilled tooth. Taken up empty,
/// it points at the material; loaded, it points at the teeth that wait for a seal.
/// </summary>
public class SealProbe : BaseInstrument
{
	[SerializeField] private GameObject _materialOnProbe;

	public Action OnMaterialHelperCall;

	private bool _hasMaterial;

	#region Basement
	protected override void Initialization()
	{
		_touchOffset = -0.7f;
		_materialOnProbe.SetActive(false);
	}

	protected override void OnActivate()
	{
		TutorialSpeech();
	}

	protected override void OnDragBegin()
	{
		if (_hasMaterial)
		{
			CallHelper();
		}
		else if (OnMaterialHelperCall != null)
		{
			OnMaterialHelperCall();
		}
	}
	#endregion

	private void TutorialSpeech()
	{
		// Comes up together with the material; whichever speaks first is not talked over.
		if (!AudioControllerBase.IsSoundPlaying("r-39"))
		{
			AudioControllerBase.PlayVoice("r-41");
		}
	}

	/// <summary>
	/// While held: empty, touching the material loads it; loaded, touching the "Seal" of a tooth
	/// that needs sealing fills it.
	/// </summary>
	void OnTriggerStay2D(Collider2D coll)
	{
		if (TreatmentState != TreatmentState.Moving)
			return;

		if (!_hasMaterial)
		{
			if (coll.GetComponent<SealMaterial>() != null)
			{
				TakeMaterial();
			}
		}
		else if (coll.tag == "Seal")
		{
			var seal = coll.GetComponent<SealState>();
			if (seal.AttachedTooth.NeedToSeal)
			{
				PutSeal(seal);
			}
		}
	}

	private void TakeMaterial()
	{
		_hasMaterial = true;
		_materialOnProbe.SetActive(true);
		CallHelper();
	}

	/// <summary>
	/// The seal shows with the material in it; AddSeal then reports the tooth as waiting for the
	/// light.
	/// </summary>
	private void PutSeal(SealState seal)
	{
		_hasMaterial = false;
		_materialOnProbe.SetActive(false);
		seal.SpRenderer.enabled = true;
		seal.AttachedTooth.AddSeal();
	}

	/// <summary>
	/// Usable while a drilled tooth waits for a seal; waiting while caries remain to be drilled.
	/// With neither left it ends, unless it is already not available.
	/// </summary>
	public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
	{
		return SetNecessity(_currentMouthStatistic.SealNecessityTeeth.Count > 0 || _currentMouthStatistic.CariesTeeth.Count > 0, _currentMouthStatistic.SealNecessityTeeth.Count > 0);
	}

	public override void HideInstrument()
	{
		SlideTrayAway();
	}
}
