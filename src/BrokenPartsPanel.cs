/*
 * Panel of replacement parts to be dragged onto broken teeth. Initialization fills its slots from
 * the mouth statistic's broken teeth: first a matching part per broken tooth, then decoys for the
 * remaining slots. Each part is cloned into a random free BrokenPanelPoint. Activating the
 * instrument plays a tutorial line and unblocks dragging, and deactivating blocks it again.
 * IsInstrumentNecessary updates the usage state, and HideInstrument slides the tray off screen.
 */
using OBTAVEL;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using OBTAVEL.Audio;
using UnityEngine;

public class BrokenPartsPanel : BaseInstrument {
	[SerializeField]
	private List<MovableObject> _avaliableParts;
	[SerializeField]
	private List<BrokenPanelPoint> _panelPoints;
	/// <summary>
	/// Clones made by FillPanel, recreated on each FillPanel call.
	/// </summary>
	private List<MovableObject> _activatedParts;
	private int _panelPointsCount;

	public List<BrokenPanelPoint> PanelPoints {
		get { return _panelPoints; }
	}

	protected override void Initialization() 
	{
		_isInstrumentDragable = false;
		_panelPointsCount = _panelPoints.Count;
		// FillPanel creates _activatedParts, which InitParts then walks, so this order is
		// required.
		FillPanel(_currentMouthStatistic.BrokenTeeth);
		InitParts();
	}

	private void InitParts()
	{
		foreach (var part in _activatedParts) {
			part.InitPart();
		}
	}

	private void TutorialSpeech()
	{
		// Plays r-24 only when neither it nor r-40 is already playing, so the voice lines do not
		// overlap.
		if(!AudioController.IsSoundPlaying("r-40") && !AudioController.IsSoundPlaying("r-24"))
		{
			AudioController.PlayVoice ("r-24", 1f);
		}
	}
	/// Events ///
	protected override void OnActivate()
	{
		TutorialSpeech(); 
		UnBlockPartsDrag();
	}

	protected override void OnDeactivate()
	{
		BlockPartsDrag();
	}
	/// Events ///
	private void UnBlockPartsDrag()
	{
		foreach (var part in _activatedParts) {
			part.AllowDrag(true);
		}
	}

	private void BlockPartsDrag()
	{
		foreach (var part in _activatedParts) {
			part.AllowDrag(false);
		}
	}

	public void FillPanel(List<Tooth> indexesToFill)
	{
		_activatedParts = new List<MovableObject>();
		var brokenTeethCount = indexesToFill.Count;
		// Slot i gets the part for broken tooth i while i is below the broken count. With 5 slots
		// and 2 broken teeth, slots 0–1 get correct parts and 2–4 get decoys. Broken teeth beyond
		// the slot count get no part.
		for (int i = 0; i < _panelPointsCount; i++) {
			if (i >= _panelPointsCount) {
				continue;
			}
			if (i < brokenTeethCount) {
				var partIndex = indexesToFill[i].ToothIndex;
				ActivatePartOnPanel(partIndex, indexesToFill[i]);
			} else {
				// Random load parts
				var correctIndexes = indexesToFill.Select(idx => idx.ToothIndex).ToList();
				// Decoys exclude every correct index and every part already on the panel, so a
				// decoy is never taken for a correct part and each slot gets its own decoy while
				// any is left.
				var avaliableParts = _avaliableParts.Where(part => !correctIndexes.Contains(part.PartIndex) && !_activatedParts.Any(p => p.PartIndex == part.PartIndex)).ToList();
				// When decoys run out, the remaining slots stay empty.
				if (avaliableParts.Count == 0)
					continue;

				int randomIndex = UnityEngine.Random.Range(0, avaliableParts.Count);
				ActivatePartOnPanel(avaliableParts[randomIndex].PartIndex);
			}
		}
	}

	public void ActivatePartOnPanel(int implantIndex, Tooth brokenTooth = null)
	{
		// An index already on the panel is skipped, so two broken teeth with the same index yield
		// one part.
		if (_activatedParts.Select(i => i.PartIndex).Contains(implantIndex)) {
			return;
		}
		// The index must match a prefab in _avaliableParts, otherwise nothing is created.
		var implant = _avaliableParts.FirstOrDefault(implt => implt.PartIndex == implantIndex);
		if (implant == null) {
			return;
		}
		// With every point taken the part is silently not created.
		if (IsAnyFreePoint()) {
			// Get random free implant enter
			var freeImplantAnchors = _panelPoints.Where(p => !p.IsEmployed).ToList();
			var selectedAnchor = freeImplantAnchors[UnityEngine.Random.Range(0, freeImplantAnchors.Count)];
			selectedAnchor.IsEmployed = true;

			// Create Part
			var newPart = UnityEngine.Object.Instantiate(implant.gameObject);
			newPart.name = "Part";
			// The clone is activated explicitly, so the template in _avaliableParts may stay
			// inactive.
			newPart.SetActive(true);
			var partScript = newPart.GetComponent<MovableObject>();
			partScript.AttachImplantToPoint(selectedAnchor.PointTransform);
			var currentSpriteRenderer = newPart.GetComponent<SpriteRenderer>();
			// Only correct parts copy the broken tooth's rotation and sprite flips, so their
			// orientation matches the tooth. Decoys keep the prefab's orientation.
			if(brokenTooth != null) {
				partScript.transform.rotation = brokenTooth.transform.rotation;
				var toothSpriteRenderer = brokenTooth.GetComponent<SpriteRenderer>();
				currentSpriteRenderer.flipX = toothSpriteRenderer.flipX;
				currentSpriteRenderer.flipY = toothSpriteRenderer.flipY;
			}

			_activatedParts.Add(partScript);
		}
	}

	private bool IsAnyFreePoint()
	{
		return _panelPoints.Any(point => !point.IsEmployed);
	}

	public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
	{
		// Broken teeth with light-treatment teeth still pending give WaitingPreviousTreatment, and
		// without them AvaliableToWork. No broken teeth gives TreatmentEnd, except that DoNotShow
		// is kept.
		if (_currentMouthStatistic.BrokenTeeth.Count > 0)
		{
			if(_currentMouthStatistic.LightNecessityTeeth.Count > 0) {
				UsingStateOfInstument = InstrumentState.WaitingPreviousTreatment;
			}
			else {
				UsingStateOfInstument = InstrumentState.AvaliableToWork;
			}
		}
		else
		{
			if(UsingStateOfInstument != InstrumentState.DoNotShow) {
				UsingStateOfInstument = InstrumentState.TreatmentEnd;
			}
		}

		// The panel counts as needed both while waiting and while workable.
		return UsingStateOfInstument == InstrumentState.AvaliableToWork || 
			UsingStateOfInstument == InstrumentState.WaitingPreviousTreatment;
	}

	public override void HideInstrument()
	{
		_instumentIsShown = false;
		// Frees the anchor for GetAlingmentAnchor and recomputes its positions for the current
		// zoom. The tray is snapped to the on-screen end, tweened to the off-screen start, and
		// deactivated when the tween completes.
		_currentAlignmentAnchor.IsEmployed = false;
		_currentAlignmentAnchor.UpdateAnchor();
		_instrumentTray.transform.position = _currentAlignmentAnchor.EndPos;
		_instrumentTray.transform
			.DOMove(_currentAlignmentAnchor.StartPos, 1f).SetEase(Ease.InOutCirc)
			.OnComplete(() => {
				InstumentIsShown = false;
				_instrumentTray.SetActive(false);
			});
	}
}
