using System.Linq;
using OBTAVEL;
using UnityEngine;
using static System.FormattableString;

/// <summary>
/// Helpers for the tests that treat a patient in the player's DentistsCabinet by typed drags.
/// </summary>
public abstract class CabinetTest : EngineTest
{
	protected static string At(Component c, float dx = 0, float dy = 0) => Invariant($"{c.transform.position.x + dx} {c.transform.position.y + dy}");

	protected static Tooth[] Teeth(System.Func<Tooth, bool> which) => Object.FindObjectsOfType<Tooth>().Where(which).ToArray();

	/// <summary>
	/// Opens the cabinet on the given case and installs the tube.
	/// </summary>
	protected static void Case(int task)
	{
		PlayerPrefs.SetInt("Task", task);
		Open(OBTAVEL.Scenes.DentistsCabinet);
		Run(2);
		InstallTube();
	}

	/// <summary>
	/// The saliva tube from its tray into the mouth; its group ends once the saliva is gone.
	/// </summary>
	protected static void InstallTube()
	{
		Play("down SalivaTube", "move 2.9 0", "up", "wait 6");
	}

	/// <summary>
	/// The probe through each patch: three strokes in and out, each moving more than 0.2 inside.
	/// </summary>
	protected static void Scrape()
	{
		Play("down Probe");
		foreach (Garbage garbage in Object.FindObjectsOfType<Garbage>())
		{
			string x = Invariant($"{garbage.transform.position.x}"), y = garbage.transform.position.y > 0 ? "0.9" : "-0.9";
			Play($"move {x} {y} 0.3", $"move {x} 0", $"move {x} {y}", $"move {x} 0");
		}
		Play("up", "wait 4");
	}

	protected static void GlobalSyringe()
	{
		Play("down GlobalSyringe");
		foreach (ParticleSystem point in Object.FindObjectsOfType<ParticleSystem>().Where(p => p.name.EndsWith("AnesthesiaPoint")))
			Play("move " + At(point, 0.7f), "wait 1.5");
		Play("up", "wait 5");
	}

	protected static void Seal(Tooth tooth)
	{
		Play("down SealProbe", "move " + At(Object.FindObjectOfType<SealMaterial>(), 0.7f), "move " + At(tooth, 0.7f), "up", "wait 2");
	}

	/// <summary>
	/// The tube back onto the remover's tray, then a brace set.
	/// </summary>
	protected static void RemoveTubeAndChooseBraces()
	{
		Play("down SalivaTube", "move 4 0", "up", "wait 5", "tap Brackets3", "wait 1");
	}
}
