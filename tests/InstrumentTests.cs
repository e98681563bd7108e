/*
 * Treats the patient's problems one instrument at a time, with local helpers standing for whole
 * steps: Magnify taps every bacterium, Spray clears every smell cloud, LocalSyringe numbs a black
 * tooth's gum, and PullBlackTooth extracts it and fits its implant. Each test reaches an
 * instrument by running the earlier steps in order, checking on the way that the next instrument
 * has been enabled. The last test runs case six through every step and reads the bill's rows.
 */
using System.Linq;
using DigitalRuby.LightningBolt;
using OBTAVEL;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>
/// The instruments' treatments in the player's DentistsCabinet, driven by typed drags. Each step
/// below treats one problem; the cases reach an instrument through the steps before its group.
/// </summary>
public class InstrumentTests : CabinetTest
{
	/// <summary>
	/// GameObject.Find sees only active objects, so asking about an inactive instrument throws here
	/// instead of returning false.
	/// </summary>
	static bool Enabled(string instrument) => GameObject.Find(instrument).GetComponent<BaseInstrument>().Enabled;

	/// <summary>
	/// Reads the animation on track 0 of the first SkeletonAnimation found, so it assumes the
	/// patient is the only skeleton in the cabinet.
	/// </summary>
	static string Expression() => Object.FindObjectOfType<SkeletonAnimation>().AnimationState.GetCurrent(0).Animation.Name;

	static void Magnify()
	{
		// Dropped at (0.7, 0), over the mouth, the magnifier shows the bacteria; each active one
		// is then tapped half a second apart and 4 s lets its group finish.
		Play("down Magnifier", "move 0.7 0", "up", "wait 1");
		foreach (Bacterium bacterium in Object.FindObjectsOfType<Bacterium>())
			Play("tap " + bacterium.name, "wait 0.5");
		Play("wait 4");
	}

	static void Spray()
	{
		Play("down Spray");
		foreach (SmellsCloud cloud in Object.FindObjectsOfType<SmellsCloud>())
			Play("move " + At(cloud, 0.7f), "wait 4");
		Play("up", "wait 4");
	}

	static void LocalSyringe(Tooth black)
	{
		Play("down LocalSyringe", "move " + At(black.GetComponentInChildren<Gum>(), 0.7f), "wait 1.5", "up", "wait 4");
	}

	/// <summary>
	/// The nippers from outside the jaw onto the black tooth and away across the mouth, then its
	/// implant into the emptied place.
	/// </summary>
	static void PullBlackTooth(Tooth black)
	{
		// The sign picks the jaw: +1 for a tooth above the centre line, -1 below it, so the
		// offsets in the next line point outward first.
		float side = black.transform.position.y > 0 ? 1 : -1;
		// Worked path for an upper tooth at y 1: start at y 2.5 outside the jaw, onto the tooth,
		// grip 0.5 s, then across to y -1.5, that last move given its extra value 3.
		Play("down Nippers", "move " + At(black, 0, 1.5f * side), "move " + At(black), "wait 0.5", "move " + At(black, 0, -2.5f * side) + " 3", "up", "wait 4");
		// The implant is matched by index to the pulled tooth; First throws if the panel holds
		// none for it.
		ImplantMovable implant = Object.FindObjectsOfType<ImplantMovable>().First(i => i.ImplantIndex == black.ToothIndex);
		Play("down " + At(implant), "move " + At(black, 0.5f), "up", "wait 4");
	}

	[Fact]
	public void ATapPutsTheToolBackAsItLayAndAStoppedPulseLeavesItsHelperAtItsSize()
	{
		Open(OBTAVEL.Scenes.DentistsCabinet);
		Run(2);
		var tube = Object.FindObjectOfType<SalivaTube>();
		// The helper's scale is read before its pulse starts, then 0.8 s more puts the tap at 2.8
		// s, inside the pulse.
		Vector3 size = tube._instrumentHelper.transform.localScale;
		// Its helper pulses from 2.5 s.
		Run(0.8f);
		// A press and release with no move: the tool must lie as before, shadow shown and on the
		// Instruments sorting layer.
		Play("down SalivaTube", "up");
		Assert.Equal(size, tube._instrumentHelper.transform.localScale);
		Assert.True(tube.transform.Find("Shadow").gameObject.activeSelf);
		Assert.Equal("Instruments", tube.GetComponent<SpriteRenderer>().sortingLayerName);
	}

	[Fact]
	public void MagnifierKillsEachShownBacteriumWithLightningAndTheSprayCleansTheCloudsItRaised()
	{
		Case(3);
		// Passing true also finds the bacteria while they are still inactive, so the array holds
		// them before and after they appear.
		var bacteria = Object.FindObjectsOfType<Bacterium>(true);
		// Dropped away from the mouth it goes back, the bacteria still hidden.
		Play("down Magnifier", "move 3 3", "up", "wait 2");
		Assert.DoesNotContain(bacteria, b => b.gameObject.activeSelf);

		Play("down Magnifier", "move 0.7 0", "up");
		// Positions are taken at the moment of the drop; a second later each bacterium must be
		// active and somewhere else.
		Vector3[] shown = bacteria.Select(b => b.transform.position).ToArray();
		Play("wait 1");
		Assert.All(bacteria, (b, i) => Assert.True(b.gameObject.activeSelf && b.transform.position != shown[i]));
		Play("tap " + bacteria[0].name);
		Assert.False(bacteria[0].gameObject.activeSelf);
		// One strike for this tap; Magnify then taps only the remaining active bacteria, so the
		// count of 4 means case 3 shows four of them.
		Assert.Equal(1, LightningBoltScript.Instance.TriggerCount);
		Magnify();
		Assert.Equal(4, LightningBoltScript.Instance.TriggerCount);
		Assert.True(Enabled("Probe"));

		var clouds = Object.FindObjectsOfType<SmellsCloud>();
		// The smell clouds stay silent until scraping, after which each plays and has its collider
		// on so the spray can reach it.
		Assert.All(clouds, c => Assert.False(c.GetComponent<ParticleSystem>().isPlaying));
		Scrape();
		Assert.All(clouds, c => Assert.True(c.GetComponent<ParticleSystem>().isPlaying && c.GetComponent<Collider2D>().enabled));
		Play("down Spray", "move " + At(clouds[0], 0.7f), "wait 1");
		// One second into spraying the cloud's emission rate must read between 30 and 70.
		Assert.InRange(clouds[0].GetComponent<ParticleSystem>().emission.rate.constantMax, 30, 70);
		Play("wait 3", "up", "wait 2");
		// After 4 s of spray and 2 s more the cloud is gone, and only once all clouds are gone
		// does the tube remover come on.
		Assert.False(clouds[0].gameObject.activeSelf);
		Assert.True(Enabled("Spray"));
		Spray();
		Assert.True(Enabled("TubeRemover"));
	}

	[Fact]
	public void SyringesCureTheGumAndNumbTheJawsTheNippersPullTheToothOutAndTheLitSealEndsTheCaries()
	{
		Case(1);
		Scrape();
		Tooth black = Teeth(t => t.IsBlack)[0], caries = Teeth(t => t.IsCaries)[0];
		Play("down LocalSyringe");
		// Picking the syringe up shows fear; 0.2 s after it reaches the gum, pain.
		Assert.Equal("fear", Expression());
		Play("move " + At(black.GetComponentInChildren<Gum>(), 0.7f));
		Play("wait 0.2");
		Assert.Equal("pain", Expression());
		Play("wait 1.3", "up", "wait 4");
		Assert.False(black.IsBadGum);
		Assert.True(Enabled("Nippers"));

		PullBlackTooth(black);
		// The extraction sound is checked by its exact log line, including the group named in
		// parentheses.
		Assert.Contains("[audio] play Вырываем зуб ([Sounds] AudioSources)", printed);
		// With the implant in place the tooth is neither black nor disabled.
		Assert.False(black.IsBlack || black.IsDisabled);
		var points = Object.FindObjectsOfType<ParticleSystem>().Where(p => p.name.EndsWith("AnesthesiaPoint")).ToArray();
		GlobalSyringe();
		// The points were listed before injecting, while still active; afterwards none of them may
		// be active.
		Assert.DoesNotContain(points, p => p.gameObject.activeSelf);

		// Taken up empty, the probe shows the material and seals nothing.
		Play("wait 2", "down Drill", "move " + At(caries), "wait 2", "up", "wait 2", "down SealProbe");
		Assert.True(GameObject.Find("MaterialHelper").GetComponent<SpriteRenderer>().enabled);
		// Dropped on the caries with no material on it, the probe leaves the tooth still needing
		// its seal.
		Play("move " + At(caries, 0.7f), "up", "wait 2");
		Assert.True(caries.NeedToSeal);
		Seal(caries);
		SpriteRenderer seal = caries.transform.Find("Seal").GetComponent<SpriteRenderer>();
		// Carrying material from the SealMaterial to the tooth shows the seal and switches the
		// tooth to needing the light.
		Assert.True(seal.enabled && caries.NeedToLight);
		Play("down CariesLight", "move " + At(caries), "wait 0.3");
		// At 0.3 s of light the seal is partway faded, its alpha strictly between 0.01 and 0.9.
		Assert.InRange(seal.color.a, 0.01f, 0.9f);
		Play("wait 1.2", "up", "wait 6");
		// After 1.5 s of light and 6 s of wait, the seal object is off and neither the light nor
		// the caries flag is left.
		Assert.False(seal.gameObject.activeSelf || caries.NeedToLight || caries.IsCaries);
		Assert.True(Enabled("TubeRemover"));
	}

	[Fact]
	public void CaseSixIsTreatedByEveryInstrumentFromSpawnToTheBill()
	{
		// Task is set before Open, since loading the cabinet reads it to pick the case.
		PlayerPrefs.SetInt("Task", 6);
		Open(OBTAVEL.Scenes.DentistsCabinet);
		Run(2);
		// A press on an instrument that is not its turn reminds of the saliva through its cover.
		Play("tap Water/Cover");
		// Water/Cover names the cover object under Water; the reminder is found by the voice name
		// r-20 in the log.
		Assert.Contains("[audio] play r-20 ([Sounds] AudioSources)", printed);
		InstallTube();
		// The water is held at (0, 0) for 5.5 s before release.
		Play("down Water", "move 0 0", "wait 5.5", "up", "wait 4");
		Magnify();
		Scrape();

		ParticleSystem bubbles = GameObject.Find("Bubbles").GetComponent<ParticleSystem>();
		Tooth[] yellow = Teeth(t => t.IsYellow);
		Play("down Toothbrush", "move " + At(yellow[0]), "wait 0.2");
		// The foam starts within 0.2 s of the brush touching the first yellow tooth.
		Assert.True(bubbles.isPlaying);
		// The last tooth whitened, the brush goes back by itself and its foam stops.
		foreach (Tooth tooth in yellow)
			Play("move " + At(tooth), "wait 1.5");
		// Checked before "up": the foam has stopped while the brush is still held.
		Assert.False(bubbles.isPlaying);
		Play("up", "wait 5");

		Spray();
		Play("wait 2");
		Tooth black = Teeth(t => t.IsBlack)[0];
		LocalSyringe(black);
		PullBlackTooth(black);
		GlobalSyringe();
		Tooth broken = Teeth(t => t.IsBroken)[0];
		MovableObject part = Object.FindObjectsOfType<MovableObject>().First(p => p.PartIndex == broken.ToothIndex);
		// The broken tooth's loose part is dropped 0.5 to its right, then lit for 1.5 s.
		Play("down " + At(part), "move " + At(broken, 0.5f), "up", "wait 2", "down BrokenLight", "move " + At(broken), "wait 1.5", "up", "wait 6");
		Tooth caries = Teeth(t => t.IsCaries)[0];
		Play("down Drill", "move " + At(caries), "wait 2", "up", "wait 2");
		Seal(caries);
		Play("down CariesLight", "move " + At(caries), "wait 1.5", "up", "wait 6");
		RemoveTubeAndChooseBraces();
		// The 11 s wait lets the bill scene load and fill its rows.
		Play("click FinishButton", "wait 11");

		// Only active rows that hold children count, ordered top to bottom by their y.
		var rows = Object.FindObjectOfType<Price>().transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.childCount > 0).OrderByDescending(t => t.position.y);
		Assert.Equal(new[] { "Brush", "Spray", "Lupa", "Stone", "Crushed", "Syringe", "Seal", "Parts", "Brackets", "Total" }, rows.Select(r => r.name));
	}
}
