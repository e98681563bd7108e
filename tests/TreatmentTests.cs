/*
 * Runs the cabinet session and the bill through typed drags and direct calls on the scene's
 * components. Loading the cabinet reads the stored Task, spawns that case, stores its disease
 * counts in BufferManager under Deseases and advances Task; the bill scene reads those counts and
 * Cabitet back, so the bill tests set both directly and skip the session. Other tests call mouth,
 * tooth, panel and speaker methods straight, then step time with Run and check what those calls
 * leave behind.
 */
using System.Collections.Generic;
using System.Linq;
using OBTAVEL;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The treatment session in the player's DentistsCabinet, driven by typed drags, and the bill.
/// </summary>
public class TreatmentTests : CabinetTest
{
	[Fact]
	public void LoadingTheCabinetSpawnsTheNextCaseStoresItsDiseasesAndShowsTheFirstGroup()
	{
		PlayerPrefs.SetInt("Task", 6);
		Open(OBTAVEL.Scenes.DentistsCabinet);
		Run(2);

		var diseases = BufferManager.GetVar<Dictionary<Disease, int>>(BufferManagerVars.Deseases);
		// Case 6 holds one black, one broken and one caries tooth, three smell clouds and four
		// bacteria.
		Assert.Equal(new[] { 1, 1, 1, 3, 4 }, new[] { Disease.Black, Disease.Broken, Disease.Caries, Disease.Smell, Disease.Bacteries }.Select(d => diseases[d]));
		// Loading the cabinet moves the stored Task from 6 to 7, ready for the next load.
		Assert.Equal(7, PlayerPrefs.GetInt("Task"));
		// A tray shown for the current group sits at x 7.89 and a parked one at -20, so the tube's
		// tray is out and the water's is not.
		Assert.Equal(7.89f, GameObject.Find("SalivaTubeTray").transform.position.x, 2);
		Assert.Equal(-20f, GameObject.Find("WaterTray").transform.position.x, 2);

		// After case 6 the counter wraps: case 0 has no black, broken or caries teeth.
		Open(OBTAVEL.Scenes.DentistsCabinet);
		// Loading with Task 7 spawns case zero and stores 1.
		Assert.Equal(1, PlayerPrefs.GetInt("Task"));
		Assert.DoesNotContain(Disease.Black, BufferManager.GetVar<Dictionary<Disease, int>>(BufferManagerVars.Deseases).Keys);
	}

	[Fact]
	public void CaseZeroIsTreatedFromDragsGroupByGroupAndTheFinishButtonLoadsTheBill()
	{
		// The count is read first so the check after the finish click is relative to whatever it
		// already held.
		int treated = BufferManager.GetVar<int>(BufferManagerVars.CariedPatientsCount);
		// No task stored yet: the cabinet starts at case zero.
		Open(OBTAVEL.Scenes.DentistsCabinet);
		Run(2);
		// Dropped away from the mouth, the tube flies back to its tray at 8 units a second.
		Play("down SalivaTube", "move 0 4", "up");
		Vector3 dropped = GameObject.Find("SalivaTube").transform.position;
		Play("wait 0.5");
		// At 8 units a second, 0.5 s covers 4 units; the range of 3.8 to 4.2 allows for frame
		// steps.
		Assert.InRange(Vector3.Distance(dropped, GameObject.Find("SalivaTube").transform.position), 3.8f, 4.2f);
		Play("wait 1");
		InstallTube();
		Play("down Water", "move 0 0", "wait 5.5", "up", "wait 4");
		Scrape();
		Play("down Toothbrush");
		foreach (Tooth tooth in Teeth(t => t.IsYellow))
			Play("move " + At(tooth), "wait 1.5");
		Play("up", "wait 5");
		// Water, probe and brush together leave no yellow, garbage or scurf tooth, and the
		// remover's tray then slides in to 7.89.
		Assert.Empty(Teeth(t => t.IsYellow || t.IsGarbage || t.IsScurf));
		Assert.Equal(7.89f, GameObject.Find("TubeRemoverTray").transform.position.x, 2);

		RemoveTubeAndChooseBraces();
		// The tray helper's pulse, stopped when the tube is taken, leaves it at its own size.
		Assert.Equal(Vector3.one, Object.FindObjectOfType<SalivaTubeRemover>().transform.Find("TubeHelper").localScale);
		Assert.NotNull(GameObject.Find("Braces3"));
		Assert.NotNull(GameObject.Find("FinishButton"));
		Play("click FinishButton", "wait 2");
		// Finishing counts one more treated patient and stores "Final" for the bill scene.
		Assert.Equal(treated + 1, BufferManager.GetVar<int>(BufferManagerVars.CariedPatientsCount));
		Assert.Equal("Final", BufferManager.GetVar<string>(BufferManagerVars.Cabitet));
		// The first two matching lines are skipped and each line is cut at " (", so r-35 must play
		// and then the patients scene load.
		Assert.Equal(new[] { "[audio] play r-35", "[scene] loaded DentistsCabinetPatients" }, printed.Where(l => l.Contains("r-35 ") || l.Contains("loaded")).Skip(2).Select(l => l.Split(" (")[0]));
	}

	[Fact]
	public void TheCameraZoomsToEachCariesToothInTurnAndReturnsBeforeTheSalivaRemover()
	{
		Case(4);
		Play("down Toothbrush");
		foreach (Tooth tooth in Teeth(t => t.IsYellow))
			Play("move " + At(tooth), "wait 1.5");
		Play("up", "wait 4");
		GlobalSyringe();

		foreach (Tooth tooth in Teeth(t => t.IsCaries))
		{
			// The loop relies on the teeth coming back in the order the camera visits them: each
			// must already be centred at size 2 before its drill.
			Assert.True(Vector2.Distance(tooth.transform.position, Camera.main.transform.position) < 0.01f);
			Assert.Equal(2f, Camera.main.orthographicSize);
			Play("down Drill", "move " + At(tooth), "wait 2", "up", "wait 2");
			Seal(tooth);
			Play("down CariesLight", "move " + At(tooth), "wait 1.5", "up", "wait 6");
		}
		// After the last caries the camera is back at the origin with size 5, and the remover tray
		// is out.
		Assert.True(((Vector2)Camera.main.transform.position).magnitude < 0.01f);
		Assert.Equal(5f, Camera.main.orthographicSize);
		Assert.Equal(7.89f, GameObject.Find("TubeRemoverTray").transform.position.x, 2);
	}

	[Fact]
	public void TheBillListsTheTreatedDiseasesSpeaksThemAndLeadsBackToCharSelection()
	{
		// The counts are set directly, so the bill is built without a session: two scurf, one
		// black, one caries.
		BufferManager.SetVar(BufferManagerVars.Deseases, new Dictionary<Disease, int> { { Disease.Scurf, 2 }, { Disease.Black, 1 }, { Disease.Caries, 1 } });
		BufferManager.SetVar(BufferManagerVars.Cabitet, "Final");
		Open(OBTAVEL.Scenes.DentistsCabinetPatients);
		Run(8);

		// Each row: its price digit and count; syringes are the black teeth plus one caries.
		var rows = Object.FindObjectOfType<Price>().transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.childCount > 0).OrderByDescending(t => t.position.y);
		// Each row gives its first two active digit sprites; a null sprite name joins as empty,
		// hence the trailing space after Brackets 5.
		Assert.Equal(new[] { "Stone 2 2", "Crushed 4 1", "Syringe 1 2", "Seal 3 1", "Brackets 5 ", "Total 1 8" },
			rows.Select(r => r.name + " " + string.Join(" ", r.Cast<Transform>().Where(d => d.gameObject.activeSelf).Take(2).Select(d => d.GetComponent<SpriteRenderer>()?.sprite?.name.Replace("digit_", "")))));
		// Only r- voices count, in play order; r-57 and r-56 alternate after each of the first
		// four row voices.
		Assert.Equal(new[] { "r-49", "r-57", "r-50", "r-56", "r-51", "r-57", "r-52", "r-56", "r-54", "r-66" },
			printed.Where(l => l.StartsWith("[audio] play r-")).Select(l => l.Split(' ')[2]));

		Play("tap BtnHidePrice", "wait 3");
		// Hiding slides the price up to y 10 and brings the pause button back.
		Assert.Equal(10f, GameObject.Find("Price").transform.position.y, 2);
		Assert.True(Object.FindObjectOfType<UIController>().PauseButton.gameObject.activeSelf);
		Play("tap BtnNext", "wait 5");
		// The first loaded line is skipped; after it come the bill, the finish scene and character
		// selection, in that order.
		Assert.Equal(new[] { "DentistsCabinetPatients", "DentistsCabinetFinish", "CharSelection" }, printed.Where(l => l.StartsWith("[scene] loaded")).Skip(1).Select(l => l.Split(' ')[2]));
	}

	[Fact]
	public void APartialUpdateLeavesTheMouthUnfinishedAndRemovedCariesStopsItsHelper()
	{
		Open(OBTAVEL.Scenes.DentistsCabinet);
		Run(2);
		// Case zero has no black teeth, but its other problems are still there.
		var mouth = Object.FindObjectOfType<MouthConroller>();
		// Updating only the black-teeth statistic must not mark the mouth cured while its other
		// problems remain.
		mouth.UpdateMouthStatistics(MouthStatisticType.BlackTeeth);
		Assert.False(mouth.CurrentMouthStatistics.AreAllDiseasesCaried);

		Tooth tooth = Teeth(t => t.IsYellow)[0];
		var helper = tooth.transform.Find("Helper").GetComponent<ParticleSystem>();
		tooth.ShowHelper(HelperType.Caries);
		Run(1);
		// Removing the caries 1 s after its helper started must stop the helper within 3 s.
		tooth.RemoveCaries(false);
		Run(3);
		Assert.False(helper.isPlaying);

		// Whitened with nobody listening, the tooth still turns white.
		tooth.OnToothModified = null;
		// Bounded at 300 frames, 10 s at 1/30, so a tooth that never whitens fails the check
		// instead of hanging.
		for (int frame = 0; frame < 300 && tooth.IsYellow; frame++)
		{
			tooth.CleanTooth();
			Run(1f / 30f);
		}
		Assert.False(tooth.IsYellow);
	}

	[Fact]
	public void EachPanelSlotGetsItsOwnImplantAndAnAnchorTypeRunsOut()
	{
		PlayerPrefs.SetInt("Task", 6);
		Open(OBTAVEL.Scenes.DentistsCabinet);
		Run(2);
		var panel = Object.FindObjectOfType<ImplantsPanel>();
		List<Tooth> black = Teeth(t => t.IsBlack).ToList();
		// Each of the 20 rounds frees every slot first, so every fill must employ every panel
		// point again.
		for (int fill = 0; fill < 20; fill++)
		{
			panel.PanelPoints.ForEach(p => p.IsEmployed = false);
			panel.FillPanel(black);
			Assert.All(panel.PanelPoints, p => Assert.True(p.IsEmployed));
		}

		var alignment = Object.FindObjectOfType<AlignmentController>();
		var taken = new List<AlignmentPoint>();
		AlignmentPoint anchor;
		// The anchor getter returns null once no vertical anchor is left; if it did not mark
		// anchors employed this loop would not end.
		while ((anchor = alignment.GetAlingmentAnchor(AlignmentType.Vertical)) != null)
			taken.Add(anchor);
		Assert.All(taken, a => Assert.True(a.IsEmployed));
	}

	[Fact]
	public void StoppedSpeechSaysNoMoreAndAHideTapBeforeThePulseKeepsTheButtonStill()
	{
		BufferManager.SetVar(BufferManagerVars.Deseases, new Dictionary<Disease, int> { { Disease.Scurf, 2 } });
		BufferManager.SetVar(BufferManagerVars.Cabitet, "Final");
		Open(OBTAVEL.Scenes.DentistsCabinetPatients);
		var hippy = Object.FindObjectOfType<HippySpeaker>();
		var phrase = new SpeechPhrase("r-9", 0.5f);
		hippy.Speak(new List<SpeechPhrase> { phrase });
		Run(0.2f);
		// Stopped 0.2 s after Speak; 1.3 s more shows the phrase is neither marked spoken nor
		// played.
		hippy.StopSpeaking();
		Run(1.3f);
		Assert.False(phrase.IsPhraseSpeaked);
		Assert.DoesNotContain(printed, l => l.StartsWith("[audio] play r-9 "));

		// The price lands at 2 s; its hide button would start pulsing a second later.
		Run(1);
		Play("tap BtnHidePrice");
		Run(1.25f);
		// The hide tap comes at 2.5 s, before the pulse would start at 3 s; at 3.75 s the button's
		// scale is still exactly one.
		Assert.Equal(Vector3.one, GameObject.Find("BtnHidePrice").transform.localScale);
	}

	[Fact]
	public void PersonSpeakerWaitsForTheVoiceGroupThenTalksUntilItsVoiceEnds()
	{
		var person = new GameObject("Person");
		var animator = person.AddComponent<Animator>();
		var speaker = person.AddComponent<PersonSpeaker>();
		OBTAVEL.Audio.AudioControllerBase.PlayVoice("r-9");
		bool done = false;
		// r-9 is already playing in the voice group when r-10 is asked for, with 0.5 as the last
		// argument.
		speaker.Speak("r-10", true, () => done = true, 0.5f);

		Run(0.3f);
		// Timeline: no layer-1 state at 0.3 s, talking by 0.7 s, stop_talk by 1.2 s, and the
		// callback only by 1.7 s.
		Assert.Null(animator.GetCurrentStateName(1));
		Run(0.4f);
		Assert.Equal("talk_mouth", animator.GetCurrentStateName(1));
		Run(0.5f);
		Assert.Equal("stop_talk", animator.GetCurrentStateName(1));
		Assert.False(done);
		Run(0.5f);
		Assert.True(done);
	}

	[Fact]
	public void MessageManagerShowsTheTextForTheGivenTime()
	{
		var text = new GameObject("Message").AddComponent<Text>();
		var manager = new GameObject("Messages").AddComponent<MessageManager>();
		// The text is wired by hand and starts hidden, so showing it must enable it.
		manager.MessageText = text;
		text.enabled = false;

		MessageManager.Instance.ShowMessage("Well done", 2);
		Assert.True(text.enabled);
		Assert.Equal("Well done", text.text);
		Run(2.1f);
		Assert.False(text.enabled);
		// Once the 2 s are over the text is hidden again, but its string is kept.
		Assert.Equal("Well done", text.text);
	}
}
