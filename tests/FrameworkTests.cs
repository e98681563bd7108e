/*
 * Checks single components on bare GameObjects: each test attaches one component, advances game
 * time with Run, and asserts on transforms, object lifetime or the audio handler's computed
 * length.
 */
using DG.Tweening;
using OBTAVEL.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The first commit's own components, running on the engine stand-in.
/// </summary>
public class FrameworkTests : EngineTest
{
	[Fact]
	public void RotattionImplantTurnsItsChildAfterFiveSeconds()
	{
		var implant = new GameObject("Implant");
		var child = new GameObject("Child");
		child.transform.SetParent(implant.transform);
		implant.AddComponent<RotattionImplant>().IsImplant = true;

		// Running 4.8 s and then 0.4 s brackets the five-second mark: the child is still at 0° at
		// 4.8 s and at 180° by 5.2 s.
		Run(4.8f);
		Assert.Equal(0f, child.transform.eulerAngles.z, 2);
		Run(0.4f);
		Assert.Equal(180f, child.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void AutoDestructShurikenDestroysItsObjectOnceParticlesEnd()
	{
		var effect = new GameObject("Effect");
		var particles = effect.AddComponent<ParticleSystem>();
		var main = particles.main;
		main.loop = false;
		main.duration = 1f;
		main.startLifetime = 1f;
		particles.Play();
		effect.AddComponent<CFX_AutoDestructShuriken>();

		// With a 1 s duration and a 1 s lifetime the particles are gone by 2 s, so the object
		// still exists at 1.5 s and is destroyed by 2.7 s.
		Run(1.5f);
		Assert.True(effect);
		Run(1.2f);
		Assert.False(effect);
	}

	[Fact]
	public void MovableObjectFliesBackToItsPointAndAllowsDragAgain()
	{
		var part = new GameObject("Part");
		part.transform.position = new Vector3(1, 1, 0);
		var shadow = new GameObject("Shadow");
		shadow.transform.SetParent(part.transform);
		part.AddComponent<BoxCollider2D>();
		var movable = part.AddComponent<MovableObject>();
		movable.InitPart();
		movable.AllowDrag(true);
		var data = new PointerEventData(null);

		movable.OnPointerDown(data);
		Assert.False(shadow.activeSelf);
		// Moved by hand to (3, -2) while held, the part is still on its way 0.5 s after release
		// and back at (1, 1), shadow on, by 1.1 s.
		part.transform.localPosition = new Vector3(3, -2, 0);
		movable.OnPointerUp(data);
		Run(0.5f);
		Assert.NotEqual(new Vector3(1, 1, 0), part.transform.localPosition);
		Run(0.6f);
		Assert.Equal(new Vector3(1, 1, 0), part.transform.localPosition);
		Assert.True(shadow.activeSelf);
	}

	[Fact]
	public void FullLengthCountsClipsTheirPitchAndIntervals()
	{
		var handler = AudioControllerBase.Play(Clip("a", 1f), Clip("b", 1f)).Intervals(0f, 0.5f);

		// Worked sum: 0.1 s lead, clip a 1 s, interval 0.5 s, clip b 1 s, plus two frames; pitch 2
		// halves each clip to 0.5 s while the lead and intervals stay.
		Assert.Equal(0.1f + 1f + 0.5f + 1f + 2 * Time.deltaTime, handler.CalculateFullLength(), 4);
		Assert.Equal(0.1f + 0.5f + 0.5f + 0.5f + 2 * Time.deltaTime, handler.Pitch(2f).CalculateFullLength(), 4);
	}

	[Fact]
	public void AddIntervalsSumsIntoTheShorterLengthOnly()
	{
		var handler = AudioControllerBase.Play(Clip("a", 1f), Clip("b", 1f)).Intervals(0.5f, 0.5f);

		// Each interval grows by 0.25 to 0.75 s; the third value, 4, has no third interval to go
		// into, so the total rises by 0.5 s only.
		handler.AddIntervals(0.25f, 0.25f, 4f);

		Assert.Equal(0.1f + 0.75f + 1f + 0.75f + 1f + 2 * Time.deltaTime, handler.CalculateFullLength(), 4);
	}
}
