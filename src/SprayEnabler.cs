using System;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;

/// <summary>
/// The mouth spray. Its activation lets the smell clouds rise (OnSmellBegin). Held over a cloud it
/// thins the cloud out until the cloud is cleaned, which the cloud reports itself.
/// </summary>
public class SprayEnabler : BaseInstrument
{
	[SerializeField] private ParticleSystem _sprayParticle;

	public Action OnSmellBegin;

	#region Basement
	protected override void Initialization()
	{
		_touchOffset = -0.7f;
	}

	protected override void OnActivate()
	{
		if (OnSmellBegin != null)
		{
			OnSmellBegin();
		}

		SpeakTutorial("r-30");
	}

	protected override void OnDragBegin()
	{
		_sprayParticle.Play();

		// Checked first so that repeated drag begins don't stack copies of the looping sound.
		if (!AudioControllerBase.IsSoundPlaying("Spray"))
		{
			AudioController.PlaySound("Spray", StreamGroup.FX, 1, true);
		}
	}

	protected override void OnDragEnd()
	{
		StopSpray();
	}

	protected override void OnStartReturnToTray()
	{
		StopSpray();
	}
	#endregion

	private void StopSpray()
	{
		_sprayParticle.Stop();

		AudioControllerBase.StopSound("Spray");
	}

	/// <summary>
	/// Runs on every physics step of the overlap, so a held spray keeps lowering the cloud's
	/// emission.
	/// </summary>
	void OnTriggerStay2D(Collider2D coll)
	{
		if (TreatmentState != TreatmentState.Moving)
			return;

		var cloud = coll.GetComponent<SmellsCloud>();
		if (cloud != null && cloud.IsSmells)
		{
			cloud.DecreaseSmellCloud();
		}
	}

	/// <summary>
	/// Needed while smell clouds remain, usable once the mouth is rinsed, cleaned and whitened
	/// (the steps before it). With no cloud left it ends, unless it is already not available.
	/// </summary>
	public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
	{
		return SetNecessity(_currentMouthStatistic.SmellsClouds.Count > 0,
			_currentMouthStatistic.LivingBacteriums.Count <= 0 &&
			!_currentMouthStatistic.IsSalviaInMouth &&
			!_currentMouthStatistic.IsNeedWater &&
			_currentMouthStatistic.GarbageTeeth.Count <= 0 &&
			_currentMouthStatistic.ScurfTeeth.Count <= 0 &&
			_currentMouthStatistic.YellowTeeth.Count <= 0);
	}

	public override void HideInstrument()
	{
		SlideTrayAway();
	}
}
