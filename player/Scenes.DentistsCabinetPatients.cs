using System.Collections.Generic;
using System.Linq;
using OBTAVEL.SceneManagement;
using UnityEngine;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The bill: Hippy by the waiting patients (GetPlayer seats three of them) reads the price
		/// list as it drops from above the screen onto the fader; its button sends it back up, and
		/// the next button, which comes in with it, goes on to the finish scene.
		/// </summary>
		static void DentistsCabinetPatients()
		{
			Cabinet();
			GameObject hippy = Obj("Hippy", null, -6, -1);
			Sprite(hippy, "hippy");
			Add<Animator>(hippy);
			var speaker = Add<HippySpeaker>(hippy);

			GameObject waiting = Obj("WaitingPatients");
			var patients = new List<RectTransform>();
			foreach (GameObject patient in Patients(waiting.transform, 2, -2, 1.2f))
			{
				patient.SetActive(false);
				patients.Add(Add<RectTransform>(patient));
			}
			Add<GetPlayer>(waiting, new { allPatients = patients.ToArray() });

			var fader = Sprite(Obj("Fader"), "fader", 10);
			fader.color = new Color(0, 0, 0, 0.5f);
			fader.enabled = false;
			GameObject next = Obj("BtnNext", null, 10, -3);
			Sprite(next, "btn_next", 12);
			Box(next, 1, 1);
			Add<GoToSceneButton>(next, new { target = OBTAVEL.Scenes.DentistsCabinetFinish });

			// The list: ten rows, an item for each treatment with its price digit (and count), and
			// the total's three digits; SetPositions shows the treated ones row after row.
			GameObject price = Obj("Price", null, 0, 10);
			Sprite(price, "price_list", 11);
			string[] items = { "Brush", "Spray", "Lupa", "Stone", "Crushed", "Syringe", "Seal", "Parts", "Brackets", "Total" };
			var rows = new List<Transform>();
			var itemTransforms = new List<Transform>();
			for (int i = 0; i < items.Length; i++)
			{
				rows.Add(Obj("Row" + (i + 1), price.transform, -1, 3.6f - i * 0.75f).transform);
				GameObject item = Obj(items[i], price.transform);
				Sprite(item, "price_" + items[i].ToLower(), 12);
				string[] digits = i == 9 ? new[] { "Digit1", "Digit2", "Digit3" } : new[] { "Price", "Count" };
				for (int d = 0; d < digits.Length; d++)
					Add<SpriteRenderer>(Obj(digits[d], item.transform, 1.5f + d * 0.5f, 0)).sortingOrder = 13;
				item.SetActive(false);
				itemTransforms.Add(item.transform);
			}
			GameObject hide = Obj("BtnHidePrice", price.transform, 3, -3.6f);
			Sprite(hide, "btn_hide_price", 13);
			Box(hide, 1, 1);
			PauseUi();
			LoadingUi();
			var priceList = Add<Price>(price, new
			{
				// The voices: the treatments, then the numbers 0 to 9.
				Brush = "r-46", Spray = "r-47", Lupa = "r-48", Stone = "r-49", Crushed = "r-50",
				Syringe = "r-51", Seal = "r-52", Parts = "r-53", Brackets = "r-54",
				Nums = Enumerable.Range(55, 10).Select(n => "r-" + n).ToArray(),
				btn_next = next,
				btn_pos = Obj("BtnNextPos", null, 7, -3),
				Numbers = Enumerable.Range(0, 10).Select(n => Placeholder("digit_" + n)).ToList(),
				Positions = rows,
				Items = itemTransforms,
				_fader = fader,
				_priceDisplayPos = Obj("PriceDisplayPos").transform,
				_hidePriceButton = Add<NonCanvasButton>(hide, new { StartScale = Vector3.one, MovingScale = Vector3.one * 1.1f }),
				pauseButton = Object.FindObjectOfType<UIController>(true).PauseButton.gameObject,
			});
			Add<DantistCabinetPatients_Contr>(Obj("DentistsCabinetPatients"), new { _hippySpeaker = speaker, _price = priceList });
		}
	}
}
