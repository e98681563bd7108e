using System.Collections.Generic;
using System.Linq;
using DigitalRuby.LightningBolt;
using OBTAVEL.Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;
using Object = UnityEngine.Object;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The treatment: the patient's open mouth with eight teeth above and eight below, each
		/// holding every problem part hidden until a case spawns it; the instruments on their trays
		/// off screen, slid in group by group to the anchors (the zoomed ones ride on the camera);
		/// the seven cases; the brackets panel, the finish button, the pause UI and the lightning.
		/// An instrument's working head sits 0.7 right of it, under the finger that drags it.
		/// </summary>
		static void DentistsCabinet()
		{
			// Inactive cameras are included. The zoomed anchors hang on this transform and so
			// follow it.
			Transform camera = Object.FindObjectOfType<Camera>(true).transform;
			Sprite(Obj("Cabinet"), "cabinet_background", -10);
			GameObject patient = Obj("Patient");
			Sprite(patient, "patient_face", -5);
			var spine = Add<SpineController>(patient, new { _skeletonAnimation = Add<SkeletonAnimation>(patient) });

			// The mouth: the opening the water and the pulled teeth test, then the teeth.
			GameObject mouth = Obj("Mouth");
			GameObject opening = Obj("ToothEdjectPolygon", mouth.transform);
			// A 5.2 by 1.5 trigger centred on the mouth.
			Add<PolygonCollider2D>(opening, new { isTrigger = true, points = new[] { new Vector2(-2.6f, -0.75f), new Vector2(2.6f, -0.75f), new Vector2(2.6f, 0.75f), new Vector2(-2.6f, 0.75f) } });
			var eject = Add<EdjectPolygon>(opening);
			var teeth = new List<Tooth>();
			for (int i = 0; i < 16; i++)
			{
				int index = i + 1;
				// Teeth 1 to 8 form the top row and 9 to 16 the bottom one. Tags and indexes count
				// from 1.
				bool top = i < 8;
				float side = top ? 1 : -1;
				// i % 8 restarts x for the bottom row, so both rows run from -2.1 to 2.1 in steps
				// of 0.6.
				GameObject go = Obj("Tooth" + index, mouth.transform, -2.1f + i % 8 * 0.6f, 0.45f * side);
				go.tag = "Tooth_" + index;
				go.layer = 11;
				Sprite(go, "tooth").color = new Color32(225, 225, 225, 255);
				Box(go, 0.45f, 0.5f);
				// side flips the offsets, so the gum lies away from the middle of the mouth and
				// the garbage toward it.
				GameObject gum = Part(go, "Gum", 0, 0.3f * side, 0.5f, 0.2f, "bad_gum");
				// Every other tooth holds tartar, the rest food remains; the probe scrapes both.
				var kind = i % 2 == 0 ? GarbageType.Garbage : GarbageType.Tartar;
				GameObject garbage = Part(go, "Garbage", 0, -0.1f * side, 0.35f, 0.2f, kind.ToString().ToLower());
				// A tag such as "Tartar/Top" joins the kind with the row.
				garbage.tag = kind + (top ? "/Top" : "/Bottom");
				Add<Garbage>(garbage, new { _garbageType = kind });
				Add<ProbeTartarController>(garbage, new { particle = Particles(Obj("CleanParticle", garbage.transform)) });
				GameObject caries = Part(go, "Caries", 0, 0, 0.2f, 0.2f, "caries");
				caries.tag = "Caries";
				GameObject seal = Part(go, "Seal", 0, 0, 0.2f, 0.2f, "seal");
				seal.tag = "Seal";
				seal.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0.6f, 0.65f);
				GameObject helper = Obj("Helper", go.transform);
				Particles(helper);
				helper.SetActive(false);
				// Sized 0, so it gets no box.
				GameObject sealed_ = Part(go, "Sealed", 0, 0, 0, 0, "tooth_part");
				GameObject broken = Obj("BrokenPart", go.transform);
				Add<SpriteRenderer>(broken);
				Add<SetBrokenToothPart>(broken, new { _image = Placeholder("broken_tooth") });
				// The nippers target sits 0.7 left of the tooth, mirroring Head's 0.7 offset.
				// Nippers held at the target have their head over the tooth.
				teeth.Add(Add<Tooth>(go, new
				{
					_toothIndex = index,
					_parentJaw = top ? ParentJaw.Top : ParentJaw.Bottom,
					_brokenToothPart = broken,
					_sealedTooth = sealed_.GetComponent<SpriteRenderer>(),
					_blackToothHelper = Part(go, "BlackHelper", 0, 0, 0, 0, "black_tooth_helper"),
					_gum = Add<Gum>(gum),
					_garbage = garbage.GetComponent<Garbage>(),
					_caries = Add<Caries>(caries),
					_seal = Add<SealState>(seal, new { _spRenderer = seal.GetComponent<SpriteRenderer>() }),
					_helperParticle = helper.GetComponent<ParticleSystem>(),
					_nippersTarget = Obj("NippersTarget", go.transform, -0.7f, 0).transform,
				}));
			}

			var clouds = new List<SmellsCloud>();
			for (int i = 0; i < 3; i++)
			{
				GameObject cloud = Obj("SmellCloud" + (i + 1), mouth.transform, -1.2f + i * 1.2f, 0);
				// The cloud's box starts disabled.
				Box(cloud, 0.6f, 0.3f).enabled = false;
				Particles(cloud).SetEmissionRate(80);
				clouds.Add(Add<SmellsCloud>(cloud));
			}
			var bacteria = new List<Bacterium>();
			Vector2[] wander = { new Vector2(-1.8f, 0), new Vector2(-0.6f, 0.1f), new Vector2(0.6f, -0.1f), new Vector2(1.8f, 0) };
			for (int i = 0; i < 4; i++)
			{
				GameObject bacterium = Part(mouth, "Bacterium" + (i + 1), -1.8f + i * 1.2f, 0, 0.3f, 0.3f, "bacterium", 10);
				bacterium.tag = "Bakteria";
				// These boxes are solid rather than triggers, so with their rigidbodies the
				// bacteria collide. All four share one array of wander points.
				bacterium.GetComponent<BoxCollider2D>().isTrigger = false;
				Add<Animator>(bacterium).enabled = false;
				Add<Rigidbody2D>(bacterium);
				bacteria.Add(Add<Bacterium>(bacterium, new { Points = wander, Speed = 0.5f }));
			}
			GameObject saliva = Part(mouth, "Saliva", 0, -1.2f, 0, 0, "saliva", 4);
			GameObject drops = Obj("SalivaDrops", mouth.transform, 0, -0.4f);
			for (int i = 0; i < 4; i++)
				Part(drops, "Drop" + (i + 1), 0, -0.1f * i, 0, 0, "saliva_drop", 4);
			// Starts empty and hidden. The water head and MouthConroller both hold this same
			// image.
			Image indicator = Add<Image>(Obj("WaterIndicator", mouth.transform));
			indicator.type = Image.Type.Filled;
			indicator.fillAmount = 0;
			indicator.enabled = false;
			// No art is named, so Part gives these particle systems, which MouthConroller reads
			// below.
			GameObject[] points = { Part(mouth, "TopAnesthesiaPoint", 0, 1, 0.4f, 0.3f, null), Part(mouth, "BottomAnesthesiaPoint", 0, -1, 0.4f, 0.3f, null) };
			GameObject zone = Obj("BracketsZone", mouth.transform);
			var braces = Enumerable.Range(1, 10).Select(n => Part(zone, "Braces" + n, 0, 0, 0, 0, "braces_" + n, 3)).ToArray();
			var bracketsZone = Add<BracketsZone>(zone, new { Types = braces });
			Transform rotation = Obj("RotationController", mouth.transform).transform;
			Transform tubePlace = Obj("TubePlace", mouth.transform, 2.2f, 0).transform;
			Transform lupaPlace = Obj("LupaPlace", mouth.transform).transform;

			// The instruments, each on its tray below Instruments, which stays at the origin.
			Transform all = Obj("Instruments").transform;
			// Parented to the mouth at the tube place, x 2.2, not to Instruments.
			GameObject tubeHelper = Part(mouth, "TubePlaceHelper", 2.2f, 0, 0, 0, "tube_place_helper", 4);
			// Each tray sits 2 above the one before under Instruments: the tube remover's at y 0,
			// the tube's at 2, up to the caries lamp's at 32.
			var remover = Instrument<SalivaTubeRemover>(all, "TubeRemover", InstrumentType.SalivaTubeRemover, InstrumentsGroupType.SalviaRemove, AlignmentType.Horizontal, 0, false, false);
			// The remover has no cover and is not dragged. Its tray is what the tube gets as
			// _removeTray.
			var tube = Instrument<SalivaTube>(all, "SalivaTube", InstrumentType.SalivaTube, InstrumentsGroupType.SalviaInstall, AlignmentType.Horizontal, 0, false);
			Set(tube, new
			{
				_installedScaleCoeficient = 1f,
				_movingSpeed = 6f,
				_targetHelperScale = 1.1f,
				_tubeBack = Sprite(Obj("Back", tube.transform), "tube_back", 1),
				_tubeFront = Sprite(Obj("Front", tube.transform), "tube_front", 3),
				_tubeEndHelper = Sprite(Obj("EndHelper", tube.transform, 0.6f, 0), "tube_end_helper", 4),
				_tubeBodyHelper = Sprite(Obj("BodyHelper", tube.transform), "tube_body_helper", 4),
				IndicatorPart1 = Part(tube.gameObject, "Indicator", 0, 0.4f, 0, 0, "tube_indicator", 4).GetComponent<SpriteRenderer>(),
				_instrumentHelper = Part(tube.gameObject, "Helper", 0, 0, 0, 0, "tube_helper", 4),
				_placeInMouth = tubePlace,
				_placeInMouthHelper = tubeHelper,
				_removeTray = remover.transform.parent,
			});
			Set(remover, new { _salivaTube = tube, _targetHelperScale = 1.1f, _tubeOnTrayHelper = Part(remover.gameObject, "TubeHelper", 0, 0, 0, 0, "tube_on_tray_helper", 4).GetComponent<SpriteRenderer>() });

			var water = Instrument<Water>(all, "Water", InstrumentType.Water, InstrumentsGroupType.WaterRinse, AlignmentType.Horizontal, 0);
			GameObject waterHead = Head(water, "WaterHead", 0.2f);
			// The water head's box starts disabled.
			waterHead.GetComponent<BoxCollider2D>().enabled = false;
			Set(water, new
			{
				_waterHead = Add<WaterHead>(waterHead, new
				{
					WaterStream = Particles(Obj("Stream", waterHead.transform)),
					Indicator2 = indicator,
					_indicatorAnchor = Obj("IndicatorAnchor", water.transform, 0, 0.8f).transform,
				}),
			});
			var lupa = Instrument<Dandruff>(all, "Magnifier", InstrumentType.Dandruff, InstrumentsGroupType.BacteriumsGroup, AlignmentType.Horizontal, 0);
			Set(lupa, new { _placeInMouth = lupaPlace });
			var probe = Instrument<Probe>(all, "Probe", InstrumentType.Probe, InstrumentsGroupType.GarbageGroup, AlignmentType.Horizontal, 0);
			GameObject probeHead = Head(probe, "ProbeHead", 0.1f);
			probeHead.tag = "ProbeHead";
			Set(probe, new { _probeHead = Add<ProbesHead>(probeHead) });
			var brush = Instrument<Toothbtrush>(all, "Toothbrush", InstrumentType.Toothbrush, InstrumentsGroupType.WhiteningGroup, AlignmentType.Horizontal, 0);
			GameObject brushHead = Head(brush, "BrushHead", 0.2f);
			Set(brush, new
			{
				_toothBrushHead = Add<ToothbrushHead>(brushHead, new { _bubbles = Particles(Obj("Bubbles", brushHead.transform)) }),
				_brushTreater = Add<BrushTreater>(brushHead),
			});
			var spray = Instrument<SprayEnabler>(all, "Spray", InstrumentType.Spray, InstrumentsGroupType.SmellsGroup, AlignmentType.Horizontal, 0);
			Set(spray, new { _sprayParticle = Particles(Obj("SprayParticle", spray.transform, 0.7f, 0)) });
			// Both syringes share the Syringe type; only their instrument type and group tell them
			// apart.
			var local = Instrument<Syringe>(all, "LocalSyringe", InstrumentType.LocalAnesthesia, InstrumentsGroupType.LocalAnesthesiaGroup, AlignmentType.Horizontal, 0);
			var global = Instrument<Syringe>(all, "GlobalSyringe", InstrumentType.GlobalAnesthesia, InstrumentsGroupType.GlobalAnesthesiaGroup, AlignmentType.Horizontal, 0);
			var nippers = Instrument<Nippers>(all, "Nippers", InstrumentType.Nippers, InstrumentsGroupType.BlackTeethGroup, AlignmentType.Horizontal, 0);
			GameObject nippersHead = Head(nippers, "NippersHead", 0.15f);
			Set(nippers, new
			{
				_instrumentSpeech = "r-27",
				_nippersHead = Add<NippersHead>(nippersHead, new { _nippers = nippers, _backPart = Sprite(Obj("Back", nippersHead.transform), "nippers_back", 2) }),
				_toothEjectCather = eject,
				_rotationConntroller = rotation.gameObject,
				_rotationAnchor = Obj("RotationAnchor", nippers.transform).transform,
			});

			// The panels: implants for the emptied places, broken parts, the seal material; not
			// dragged themselves. An implant and a broken part for each tooth: the panels take the
			// right ones and fill their other places with wrong ones.
			var implantsPanel = Instrument<ImplantsPanel>(all, "ImplantsPanel", InstrumentType.ImplantsPanel, InstrumentsGroupType.ImplantsInstallGroup, AlignmentType.Vertical, 0, false, false);
			var partsPanel = Instrument<BrokenPartsPanel>(all, "PartsPanel", InstrumentType.BrokenPartsPanel, InstrumentsGroupType.BrokenTeethgroup, AlignmentType.ZoommedVertical, 0, false, false);
			GameObject templates = Obj("PartTemplates", partsPanel.transform);
			var implants = new List<ImplantMovable>();
			var parts = new List<MovableObject>();
			// Implants and parts are numbered 1 to 16, matching the tooth indexes.
			for (int index = 1; index <= 16; index++)
			{
				GameObject implant = Part(implantsPanel.gameObject, "Implant" + index, 0, 0, 0.4f, 0.5f, "implant", 6, "Instruments");
				implant.tag = "Implant";
				implant.layer = 14;
				Sprite(Obj("Shadow", implant.transform), "implant_shadow", 5);
				implants.Add(Add<ImplantMovable>(implant, new { _implantIndex = index }));
				// The part templates hang under a holder on the parts panel and start hidden like
				// every Part.
				GameObject part = Part(templates, "Part" + index, 0, 0, 0.4f, 0.5f, "tooth_part_" + index, 6, "Instruments");
				part.tag = "Part";
				Sprite(Obj("Shadow", part.transform), "part_shadow", 5);
				parts.Add(Add<MovableObject>(part, new { _partIndex = index }));
			}
			Set(implantsPanel, new { _avaliableImplants = implants, _panelPoints = PanelPoints<ImplantPanelPoint>(implantsPanel) });
			Set(partsPanel, new { _avaliableParts = parts, _panelPoints = PanelPoints<BrokenPanelPoint>(partsPanel) });
			var brokenLight = Lamp(Instrument<Light>(all, "BrokenLight", InstrumentType.Light, InstrumentsGroupType.BrokenTeethgroup, AlignmentType.ZoomedHorizontal, 1));
			// In CariesGroup the drill, seal probe, seal material and lamp take priorities 0 to 3.
			var drill = Instrument<Drill>(all, "Drill", InstrumentType.Drill, InstrumentsGroupType.CariesGroup, AlignmentType.ZoomedHorizontal, 0);
			Set(drill, new { _instrumentSound = "drill", _drillsHead = Add<DrillsHead>(Head(drill, "DrillHead", 0.1f)) });
			var sealProbe = Instrument<SealProbe>(all, "SealProbe", InstrumentType.SealProbe, InstrumentsGroupType.CariesGroup, AlignmentType.ZoomedHorizontal, 1);
			Set(sealProbe, new { _materialOnProbe = Part(sealProbe.gameObject, "Material", 0.7f, 0, 0, 0, "seal_material", 4) });
			// The seal material has a cover but is not dragged.
			var sealMaterial = Instrument<SealMaterial>(all, "SealMaterial", InstrumentType.SealMaterial, InstrumentsGroupType.CariesGroup, AlignmentType.ZoommedVertical, 2, true, false);
			var materialHelper = Sprite(Obj("MaterialHelper", sealMaterial.transform), "material_helper", 4);
			materialHelper.enabled = false;
			Set(sealMaterial, new { _materialHelper = materialHelper });
			var cariesLight = Lamp(Instrument<Light>(all, "CariesLight", InstrumentType.Light, InstrumentsGroupType.CariesGroup, AlignmentType.ZoomedHorizontal, 3));

			// The brackets panel is laid out in canvas units: its holder at the left edge scales
			// them to the world, so it slides in to x 20 and out to x -130 as BraketsPanel moves it.
			GameObject holder = Obj("BracketsHolder", null, -8.89f, 0);
			// 0.05 here times 20 on the panel gives 1, so the panel's children are at world scale
			// and its 2 by 9 box is 2 by 9 world units.
			holder.transform.localScale = Vector3.one * 0.05f;
			var bracketsPanel = Instrument<BraketsPanel>(holder.transform, "BracketsPanel", InstrumentType.BracketsPanel, InstrumentsGroupType.BracketsGroup, AlignmentType.Vertical, 0, false, false, false);
			GameObject panel = bracketsPanel.gameObject;
			// Taken as a local x under the 0.05 holder, -130 is 6.5 units left of the holder
			// (world x about -15.4), and 20 is 1 unit right (x -7.89).
			Add<RectTransform>(panel).anchoredPosition = new Vector2(-130, 0);
			panel.transform.localScale = Vector3.one * 20;
			panel.GetComponent<BoxCollider2D>().size = new Vector2(2, 9);
			GameObject additive = Obj("AdditiveBracket", panel.transform, 0, -4.5f);
			var choices = new List<BoxCollider2D>();
			for (int i = 0; i < 10; i++)
			{
				// Brackets 1 to 8 stand in a column at y 3.5 down to -3.5. Brackets 9 and 10 sit
				// on the additive holder at x 1.5 and 3, and that holder is 4.5 below the panel
				// centre.
				GameObject choice = Part(i < 8 ? panel : additive, "Brackets" + (i + 1), i < 8 ? 0 : 1.5f * (i - 7), i < 8 ? 3.5f - i : 0, 1.4f, 0.8f, "brackets_" + (i + 1), 3, "Instruments");
				// Part hides its object, so these are shown again at once.
				choice.SetActive(true);
				var brackets = Add<Brackets>(choice, new { Type = (BracketsType)i, zone = bracketsZone });
				Add<Button>(choice).onClick.AddListener(brackets.OnClickToBrackets);
				choices.Add(choice.GetComponent<BoxCollider2D>());
			}
			// The two extra brackets start with their boxes off. BracketsEnabler holds both as
			// Type1 and Type2.
			choices[8].enabled = choices[9].enabled = false;
			GameObject enabler = Part(panel, "BracketsEnabler", 1.5f, 0, 0.8f, 0.8f, "brackets_more", 3, "Instruments");
			// Shown again after Part hid it.
			enabler.SetActive(true);
			// A button face, so the press stays on it instead of going up to the panel.
			Add<Button>(enabler);
			Add<BracketsEnabler>(enabler, new { AdditiveNapkin = Sprite(Obj("AdditiveNapkin", panel.transform, 1, 0), "napkin", 1).transform, AdditiveBracket = additive.transform, Type1 = choices[8], Type2 = choices[9] });

			// The anchors: fixed ones at the screen edges, zoomed ones on the camera.
			var anchors = new List<AlignmentPoint>
			{
				Anchor(Obj("AnchorRight", null, 0, 0).transform, AlingnmentSide.Right, AlignmentType.Horizontal),
				Anchor(Obj("AnchorLeft", null, 0, 0).transform, AlingnmentSide.Left, AlignmentType.Horizontal),
				Anchor(Obj("AnchorTop", null, 0, 0).transform, AlingnmentSide.Top, AlignmentType.Vertical),
				Anchor(Obj("ZoomedLeft", camera, 0, 0.5f).transform, AlingnmentSide.Left, AlignmentType.ZoomedHorizontal),
				Anchor(Obj("ZoomedRight", camera, 0, 0.5f).transform, AlingnmentSide.Right, AlignmentType.ZoomedHorizontal),
				Anchor(Obj("ZoomedRightLow", camera, 0, -0.5f).transform, AlingnmentSide.Right, AlignmentType.ZoomedHorizontal),
				Anchor(Obj("ZoomedTop", camera, 0, 0).transform, AlingnmentSide.Top, AlignmentType.ZoommedVertical),
			};
			var alignment = Add<AlignmentController>(Obj("AlignmentController"), new { _gapOffset = 0.25f, _offsetSprite = UnityEngine.Sprite.Create(new Texture2D(150, 150), new Rect(0, 0, 150, 150), new Vector2(0.5f, 0.5f)), _alignmentAnchores = anchors });

			GameObject lightning = Obj("LightningBolt");
			Add<LightningBoltScript>(lightning, new { StartPosition = new Vector3(0, 5, -50) });

			Transform canvas = Canvas("CabinetCanvas", 5);
			RectTransform finish = Button("FinishButton", canvas, new Vector2(0f, 1f), 60, -60);
			// The finish button starts hidden.
			finish.gameObject.SetActive(false);
			var finishButton = Add<FinishButton>(finish.gameObject, new { _button = finish.GetComponent<Button>() });
			// These run before the UIController lookup below, which also searches inactive
			// objects.
			PauseUi();
			LoadingUi();

			// The seven cases; between them they use every disease.
			var cases = new[]
			{
				Case(garbage: true, yellow: true, rinsing: true),
				Case(black: 1, caries: 1, garbage: true),
				Case(broken: 1, yellow: true, rinsing: true),
				Case(bacteria: true, smell: true, garbage: true),
				Case(caries: 2, yellow: true),
				Case(black: 2, broken: 1, smell: true),
				Case(black: 1, broken: 1, caries: 1, yellow: true, garbage: true, bacteria: true, smell: true, rinsing: true),
			};
			GameObject cabinet = Obj("DentistsCabinet");
			Add<SpawnTasksController>(cabinet, new { _spawnTasks = cases.ToList() });
			// _salvia and _salivasPoints pair by index; the saliva itself starts at y -1.2, the
			// first point.
			Add<MouthConroller>(cabinet, new
			{
				_teeth = teeth,
				_smellsCloud = clouds,
				_bacteriums = bacteria,
				_salvia = new[] { saliva.transform, drops.transform },
				_salivasPoints = new[] { -1.2f, -0.5f },
				_waterIndicator = indicator,
				_topAnasthesiaPoint = points[0].GetComponent<ParticleSystem>(),
				_bottomAnasthesiaPoint = points[1].GetComponent<ParticleSystem>(),
				_bracketsZone = bracketsZone,
			});
			Add<DentistsCabinet>(cabinet, new
			{
				_camFocusSpeed = 3f,
				_alignmentController = alignment,
				_patientAnimator = spine,
				_finishButton = finishButton,
				_pauseButon = Object.FindObjectOfType<UIController>(true).PauseButton.GetComponent<Button>(),
				_drill = drill,
				_water = water,
				_carieslighter = cariesLight,
				_brokenTeethlighter = brokenLight,
				_sealMaterial = sealMaterial,
				_seaProbe = sealProbe,
				_brokenPartsPanel = partsPanel,
				_dandruff = lupa,
				_salivaTube = tube,
				_salviaTubeRemover = remover,
				_probe = probe,
				_toothBrush = brush,
				_localAnasthesia = local,
				_globalAnesthesia = global,
				_sprays = spray,
				_nippers = nippers,
				_panelWithImplants = implantsPanel,
				_bracketsPanel = bracketsPanel,
			});
		}

		/// <summary>
		/// A hidden child: a sprite (when art is named) with a trigger box (when sized), or a
		/// particle point when no art is named.
		/// </summary>
		static GameObject Part(GameObject parent, string name, float x, float y, float width, float height, string art, int order = 2, string layer = "Default")
		{
			GameObject go = Obj(name, parent.transform, x, y);
			// With no art the object gets a particle system instead of a sprite.
			if (art != null)
				Sprite(go, art, order).sortingLayerName = layer;
			else
				Particles(go);
			// A zero width leaves the object without a box.
			if (width > 0)
				Box(go, width, height);
			// Always hidden; callers that need it shown activate it themselves.
			go.SetActive(false);
			return go;
		}

		static ParticleSystem Particles(GameObject go)
		{
			var particles = Add<ParticleSystem>(go);
			var main = particles.main;
			// Nothing plays on awake; each system waits to be started.
			main.playOnAwake = false;
			return particles;
		}

		/// <summary>
		/// An instrument on its tray, off screen until its group slides it in (the brackets panel
		/// moves itself); a dragged one has a rigidbody, and a disabled one lies under its cover.
		/// </summary>
		static T Instrument<T>(Transform parent, string name, InstrumentType type, InstrumentsGroupType group, AlignmentType alignment, int priority, bool cover = true, bool dragged = true, bool onTray = true) where T : BaseInstrument
		{
			// Apart from each other, so the heads of instruments a case leaves unused touch no other tray.
			GameObject tray = onTray ? Obj(name + "Tray", parent, -20, parent.childCount * 2) : null;
			// Without a tray the instrument hangs straight under the parent, and its tray field
			// stays null.
			if (onTray)
				Sprite(tray, "tray", 0).sortingLayerName = "Instruments";
			GameObject go = Obj(name, onTray ? tray.transform : parent);
			Sprite(go, name.ToLower(), 2).sortingLayerName = "Instruments";
			Box(go, 1.2f, 0.4f);
			// Only dragged instruments get a rigidbody.
			if (dragged)
				Add<Rigidbody2D>(go);
			GameObject shadow = Obj("Shadow", go.transform, 0.1f, -0.1f);
			Sprite(shadow, "shadow", 1).sortingLayerName = "Instruments";
			GameObject coverObj = null;
			if (cover)
			{
				coverObj = Obj("Cover", go.transform);
				Sprite(coverObj, "cover", 5).sortingLayerName = "Instruments";
				// The cover's box matches the instrument's 1.2 by 0.4.
				Box(coverObj, 1.2f, 0.4f);
				Add<DisabledCover>(coverObj);
			}
			return Add<T>(go, new { _instrumentPriority = priority, _alignmentOrientation = alignment, _instrumentGroup = group, _instrumentType = type, _instrumentTray = tray, _disabledCover = coverObj, _shadow = shadow });
		}

		/// <summary>
		/// The working tip of an instrument, 0.7 right of it: a small trigger box.
		/// </summary>
		static GameObject Head(BaseInstrument instrument, string name, float size)
		{
			// The offset is in the instrument's local space, so the head moves and turns with it.
			GameObject head = Obj(name, instrument.transform, 0.7f, 0);
			Box(head, size, size);
			return head;
		}

		/// <summary>
		/// A curing lamp: its light and treating area are on only while it is held.
		/// </summary>
		static Light Lamp(Light light)
		{
			GameObject head = Obj("LightHead", light.transform);
			var lighter = Sprite(head, "light_glow", 4);
			lighter.enabled = false;
			// The treating area is a 0.2 square trigger, off like the glow.
			var treater = Add<PolygonCollider2D>(head, new { isTrigger = true, points = new[] { new Vector2(-0.1f, -0.1f), new Vector2(0.1f, -0.1f), new Vector2(0.1f, 0.1f), new Vector2(-0.1f, 0.1f) } });
			treater.enabled = false;
			var helper = Sprite(Obj("Helper", light.transform), "light_helper", 4);
			helper.enabled = false;
			Set(light, new { _lightHead = Add<LightHead>(head), _instrumentHelper = helper, Lighter = lighter, Treater = treater });
			return light;
		}

		/// <summary>
		/// Four places on a panel, one unit apart.
		/// </summary>
		static List<T> PanelPoints<T>(BaseInstrument panel) where T : new()
		{
			var points = new List<T>();
			// The points fall at x -1.5, -0.5, 0.5 and 1.5, centred on the panel.
			for (int i = 0; i < 4; i++)
			{
				var point = new T();
				Set(point, new { _transform = Obj("Point" + (i + 1), panel.transform, -1.5f + i, 0).transform });
				points.Add(point);
			}
			return points;
		}

		static AlignmentPoint Anchor(Transform transform, AlingnmentSide side, AlignmentType type)
		{
			var anchor = new AlignmentPoint();
			Set(anchor, new { _anchorTransform = transform, _alingmentSide = side, _alingnmentOrientation = type });
			return anchor;
		}

		static DiseasesSpawnTask Case(int black = 0, int broken = 0, int caries = 0, bool yellow = false, bool garbage = false, bool bacteria = false, bool smell = false, bool rinsing = false)
		{
			var task = new DiseasesSpawnTask();
			Set(task, new { _blackTeethCount = black, _brokenTeethCount = broken, _cariesCount = caries, _yellowTeeth = yellow, _garbage = garbage, _bacterialInfection = bacteria, _smellInMouth = smell, _rinsingNecessity = rinsing });
			return task;
		}
	}
}
