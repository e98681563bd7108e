using System;
using DG.Tweening;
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

		TutorialSpeech();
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

	private void TutorialSpeech()
	{
		AudioController.Release(StreamGroup.VOICE);
		AudioController.PlayVoice("r-30");
	}

	private void StopSpray()
	{
		_sprayParticle.Stop();

		if (AudioControllerBase.IsSoundPlaying("Spray"))
		{
			AudioControllerBase.StopSound("Spray");
		}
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
		if (_currentMouthStatistic.SmellsClouds.Count > 0)
		{
			if ((_currentMouthStatistic.LivingBacteriums.Count <= 0) &&
				(_currentMouthStatistic.IsSalviaInMouth == false) &&
				(_currentMouthStatistic.IsNeedWater == false) &&
				(_currentMouthStatistic.GarbageTeeth.Count <= 0) &&
				(_currentMouthStatistic.ScurfTeeth.Count <= 0) &&
				(_currentMouthStatistic.YellowTeeth.Count <= 0))
			{
				UsingStateOfInstument = InstrumentState.AvaliableToWork;
			}
			else
			{
				UsingStateOfInstument = InstrumentState.WaitingPreviousTreatment;
			}
		}
		else if (UsingStateOfInstument != InstrumentState.NotAvaliableToWork)
		{
			UsingStateOfInstument = InstrumentState.TreatmentEnd;
		}

		return UsingStateOfInstument == InstrumentState.AvaliableToWork || UsingStateOfInstument == InstrumentState.WaitingPreviousTreatment;
	}

	/// <summary>
	/// Same hide sequence as the drill.
	/// </summary>
	public override void HideInstrument()
	{
		_instumentIsShown = false;
		_currentAlignmentAnchor.IsEmployed = false;

		if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
		{
			_currentAlignmentAnchor.UpdateAnchor();
		}

		_instrumentTray.transform.position = _currentAlignmentAnchor.EndPos;

		_instrumentTray.transform.DOMove(_currentAlignmentAnchor.StartPos, 1f).SetEase(Ease.InBack).OnComplete(() =>
		{
			InstumentIsShown = false;
			if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
			{
				_instrumentTray.SetActive(false);
			}
		});
	}
}
