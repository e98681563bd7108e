/*
 * Places one implant for each tooth in BlackTeeth on random free panel points, fills the remaining
 * points with random decoy implants, and lets the implants be dragged once the panel's show tween
 * ends; deactivation blocks them again. Whether the panel is needed depends on disabled teeth, and
 * it waits while bad gums or black teeth remain. Initialization runs inside InitInstrument and
 * reads the mouth statistic stored there, and the point count is cached before FillPanel uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class ImplantsPanel : BaseInstrument
{

	[SerializeField] private List<ImplantPanelPoint> _panelPoints = null;
	public List<ImplantPanelPoint> PanelPoints => _panelPoints;

	[SerializeField] private List<ImplantMovable> _avaliableImplants = null;
	private List<ImplantMovable> _activatedImplants;


	private int _panelPointsCount;

	/// <summary>
	/// Cuts off the current voice, then plays this panel's voice line on activation.
	/// </summary>
	private void TutorialSpeech()
	{
		OBTAVEL.AudioController.Release(OBTAVEL.StreamGroup.VOICE);
		OBTAVEL.Audio.AudioControllerBase.PlayVoice("r-28", 1f, false);
	}

	#region Base Implementation Methods
	protected override void Initialization()
	{
		// Set before InitInstrument checks it, so no Rigidbody2D is fetched, and the drag and
		// pointer-up handlers return early for the panel itself.
		_isInstrumentDragable = false;
		// Cached before FillPanel, whose loop is bounded by it.
		_panelPointsCount = _panelPoints.Count;

		FillPanel(_currentMouthStatistic.BlackTeeth);
		// Runs after FillPanel, so only the implants placed on the panel are initialized and
		// shrunk.
		InitImplants();
	}

	protected override void OnActivate()
	{
		TutorialSpeech();
	}

	protected override void OnDeactivate()
	{
		// Deactivation blocks dragging of every placed implant.
		BlockPartsDrag();
	}

	protected override void OnShowEnd()
	{
		// Implants become draggable only after ShowInstrument's tray tween completes.
		UnBlockPartsDrag();
	}
	#endregion

	/// <summary>
	/// Разблокировать взаимодействие с имплантами
	/// </summary>
	private void UnBlockPartsDrag()
	{
		foreach (ImplantMovable implant in _activatedImplants)
			implant.AllowDrag(true);
	}

	/// <summary>
	/// Заблокировать взаимодействие с имплантами
	/// </summary>
	private void BlockPartsDrag()
	{
		foreach (ImplantMovable implant in _activatedImplants)
			implant.AllowDrag(false);
	}

	/// <summary>
	/// Инициализация имплантов
	/// </summary>
	private void InitImplants()
	{
		foreach (ImplantMovable implant in _activatedImplants)
			implant.InitImplant();
	}

	#region #region Implant panel methods
	/// <summary>
	/// Показать на экран 
	/// </summary>
	public void ShowPanel()
	{
		// Moves the panel up to a fixed local height over one second.
		const float duration = 1;
		transform.DOLocalMoveY(3.57f, duration).SetEase(Ease.InOutExpo);
	}

	/// <summary>
	/// Проверка необходимости инструмента
	/// </summary>
	/// <param name="statisticsToCheck"></param>
	/// <returns></returns>
	public override bool IsInstrumentNecessary(MouthStatistic statisticsToCheck, InstrumentsGroupType instrumetnGroupType)
	{
		// Reads the stored statistic, not the argument; CheckInstrumentNecessary stores the
		// argument there first, so the two agree on that path.
		if (_currentMouthStatistic.DisabledTeeth.Count > 0)
		{
			// Example: two disabled teeth and one black tooth give WaitingPreviousTreatment; once
			// no bad gums or black teeth remain, it becomes AvaliableToWork.
			if (_currentMouthStatistic.BadGumTeeth.Count > 0 || _currentMouthStatistic.BlackTeeth.Count > 0)
				UsingStateOfInstument = InstrumentState.WaitingPreviousTreatment;
			else
				UsingStateOfInstument = InstrumentState.AvaliableToWork;
		}
		else
		{
			// With no disabled teeth, a panel that was working or already done ends, and any other
			// state becomes NotAvaliableToWork.
			if (UsingStateOfInstument == InstrumentState.AvaliableToWork || UsingStateOfInstument == InstrumentState.TreatmentEnd)
				UsingStateOfInstument = InstrumentState.TreatmentEnd;
			else
				UsingStateOfInstument = InstrumentState.NotAvaliableToWork;
		}

		return UsingStateOfInstument == InstrumentState.AvaliableToWork || UsingStateOfInstument == InstrumentState.WaitingPreviousTreatment;
	}

	/// <summary>
	/// Заполнить панель implantами
	/// </summary>
	/// <param name="indexesToFill"> Список, содержащий индексы</param>
	public void FillPanel(List<Tooth> indexesToFill)
	{
		// Starts a fresh list of placed implants for this fill.
		_activatedImplants = new List<ImplantMovable>();
		int _indexesToFillCount = indexesToFill.Count;

		// Example: with 5 points and 2 teeth, slots 0 and 1 place the teeth's implants and slots 2
		// to 4 each draw a random decoy.
		for (int i = 0; i < _panelPointsCount; i++)
		{
			if (i >= _panelPointsCount)
				continue;

			if (i < _indexesToFillCount)
				ActivateImplantOnPanel(indexesToFill[i].ToothIndex, true, indexesToFill[i]);
			else
			{
				// Decoys exclude any implant whose index matches a tooth in the list, as well as
				// any implant already placed.
				List<int> _correctIndexes = new List<int>(indexesToFill.Select(idx => idx.ToothIndex));
				List<ImplantMovable> _remainAvaliableImplants = new List<ImplantMovable>(_avaliableImplants.Where(implant => !_correctIndexes.Contains(implant.ImplantIndex) && !_activatedImplants.Contains(implant)));
				
				// Decoys already on the panel are not drawn again, so each slot gets its own decoy
				// while any is left.
				if (_remainAvaliableImplants.Count == 0)
					continue;
				// The integer Random.Range excludes its upper bound, so the index stays inside the
				// list.
				int _implantToSpawnIndex = UnityEngine.Random.Range(0, _remainAvaliableImplants.Count);
				ActivateImplantOnPanel(_remainAvaliableImplants[_implantToSpawnIndex].ImplantIndex, false);
			}
		}
	}

	/// <summary>
	/// Активировать Implant
	/// </summary>
	/// <param name="implantIndex"></param>
	/// <param name="isImplantCorrect"></param>
	public void ActivateImplantOnPanel(int implantIndex, bool isImplantCorrect, Tooth implantedTooth = null)
	{
		// Skips the call when no implant has this index or one with it is already placed, so each
		// index appears at most once on the panel.
		ImplantMovable _implantToActivate = _avaliableImplants.FirstOrDefault(implt => implt.ImplantIndex == implantIndex);
		if (_implantToActivate == null || _activatedImplants.Select(i => i.ImplantIndex).Contains(implantIndex))
			return;

		if (IsAnyFreePoint())
		{
			// Picks a random unoccupied point and marks it employed.
			List<ImplantPanelPoint> _freePoints = new List<ImplantPanelPoint>(_panelPoints.Where(p => !p.IsEmployed));
			ImplantPanelPoint _implantPointToattach = _freePoints[UnityEngine.Random.Range(0, _freePoints.Count)];

			_implantToActivate.AttachImplantToPoint(_implantPointToattach.PointTransform);
			_implantPointToattach.IsEmployed = true;

			if (implantedTooth != null)
			{
				// Copies the tooth's rotation and flips, so the implant matches the tooth's
				// orientation.
				SpriteRenderer impSprt = _implantToActivate.GetComponent<SpriteRenderer>();
				SpriteRenderer toothSprt = implantedTooth.GetComponent<SpriteRenderer>();

				impSprt.transform.rotation = toothSprt.transform.rotation;
				impSprt.flipX = toothSprt.flipX;
				impSprt.flipY = toothSprt.flipY;
			}

			// Decoys are retagged Untagged; correct implants keep their existing tag.
			if (!isImplantCorrect)
				_implantToActivate.ResetTagOfImplant();

			// Only implants that found a free point are recorded, so only they are initialized and
			// have dragging toggled.
			_activatedImplants.Add(_implantToActivate);
		}
	}

	/// <summary>
	/// Проверить, находится ли хотябы одна точка в состоянии "свободна"
	/// </summary>
	/// <returns></returns>
	private bool IsAnyFreePoint()
	{
		return _panelPoints.Any(point => !point.IsEmployed);
	}
	#endregion

	#region #region Base Implementation Methods
	/// <summary>
	/// Скрыть инструмент
	/// </summary>
	public override void HideInstrument()
	{
		// Follows the same path as SlideTrayAway but with an InOutExpo ease; InstumentIsShown
		// turns false only when the tween completes.
		_instumentIsShown = false;
		_currentAlignmentAnchor.IsEmployed = false;

		if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
			_currentAlignmentAnchor.UpdateAnchor();

		_instrumentTray.transform.position = _currentAlignmentAnchor.EndPos;
		_instrumentTray.transform.DOMove(_currentAlignmentAnchor.StartPos, 1f).SetEase(Ease.InOutExpo).OnComplete(()
				 =>
				{
					InstumentIsShown = false;

					if (_currentAlignmentAnchor.AlingnmentOrientation == AlignmentType.ZoomedHorizontal)
						_instrumentTray.SetActive(false);
				});
	}
	#endregion
}
