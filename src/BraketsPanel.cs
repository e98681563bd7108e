/*
 * Instrument panel that cannot be dragged. It slides its RectTransform in to x = 20 over 1.2 s
 * with a voice line when shown, and out to x = -130 over 1.5 s when hidden. It ignores the anchor
 * it is given and is needed only when the current mouth statistic reports all diseases caried.
 */
using OBTAVEL;
using UnityEngine;
using DG.Tweening;
using OBTAVEL.Audio;

public class BraketsPanel : BaseInstrument 
{
	RectTransform _rectTransform;

	public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
	{
		return _currentMouthStatistic.AreAllDiseasesCaried;
	}

	public override void HideInstrument()
	{
		_rectTransform.DOAnchorPos(new Vector2(-130f, 0f), 1.5f).SetEase(Ease.InCirc);
	}

	protected override void Initialization()
	{
		_isInstrumentDragable = false;
		_rectTransform = GetComponent<RectTransform>();
	}

	public override void ShowInstrument (AlignmentPoint anchorToShow)
	{
		AudioController.PlayVoice("r-45", 1f);
		_rectTransform.DOAnchorPos(new Vector2(20f, 0f), 1.2f).SetEase(Ease.OutCirc);
	}
}
