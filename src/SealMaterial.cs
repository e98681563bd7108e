using DG.Tweening;
using OBTAVEL.Audio;
using UnityEngine;

/// <summary>
/// The pot of filling material that the seal probe dips into. It does not move; its helper pulses
/// when the probe is taken up empty.
/// </summary>
public class SealMaterial : BaseInstrument
{
	[SerializeField] private SpriteRenderer _materialHelper;

	/// <summary>
	/// The helper pulses to 109% of its scale, five times at 0.5 s each, as the light's helper does.
	/// </summary>
	private float _targetHelperScale = 1.09f;
	private Vector3 _startHelperScale;

	#region Basement
	protected override void Initialization()
	{
		_isInstrumentDragable = false;
		_startHelperScale = _materialHelper.transform.localScale;
	}

	protected override void OnActivate()
	{
		TutorialSpeech();
	}

	protected override void OnDeactivate()
	{
		StopMaterialHelper();
	}
	#endregion

	private void TutorialSpeech()
	{
		// Comes up together with the seal probe; whichever speaks first is not talked over.
		if (!AudioControllerBase.IsSoundPlaying("r-41"))
		{
			AudioControllerBase.PlayVoice("r-39");
		}
	}

	public void ShowMaterialHelper()
	{
		// Stopping first keeps pulses from compounding on an already enlarged helper.
		StopMaterialHelper();

		_materialHelper.enabled = true;

		_materialHelper.transform.DOScale(_startHelperScale * _targetHelperScale, 0.5f)
			.SetLoops(5, LoopType.Restart).OnComplete(StopMaterialHelper);
	}

	private void StopMaterialHelper()
	{
		_materialHelper.transform.DOKill();
		_materialHelper.enabled = false;
		_materialHelper.transform.localScale = _startHelperScale;
	}

	/// <summary>
	/// The same states as the seal probe: usable while a drilled tooth waits for a seal.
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
