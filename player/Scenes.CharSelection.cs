using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The six characters in a row, each a BtnSelectChar with its reaction voice; Roza's tips
		/// come every 3 to 5 seconds.
		/// </summary>
		static void CharSelection()
		{
			// Both arrays are read by a character's position, so they need at least as many
			// entries as Patients returns, in CharNames order.
			string[] reactions = { "d-2", "ml-1", "p-3", "m-3", "g-3", "l-2" };
			string[] idles = { "Idle_1", "Baby_idle", "Papa_idle", "mama_idle", "0_Idle", "idle" };

			GameObject[] characters = Patients(Obj("Characters").transform, -6.25f, -1, 2.5f);
			var buttons = new List<BtnSelectChar>();
			for (int i = 0; i < characters.Length; i++)
			{
				GameObject character = characters[i];
				Box(character, 2, 4);
				// The character's name comes from its place in the row.
				Add<TypedCharacter>(character, new { Name = (CharNames)i });
				Add<SkeletonAnimation>(character, new { _animationName = idles[i], loop = true });
				buttons.Add(Add<BtnSelectChar>(character, new
				{
					_selectionReactionName = reactions[i],
					_fearAnimation = "fear",
					_idleAnimation = idles[i],
				}));
			}

			Add<CharSelecttion_Contr>(Obj("CharSelection"), new
			{
				_minDeltaBetweenTips = 3,
				_maxDeltaBetweenTips = 6,
				_charactersButtons = buttons,
			});
		}
	}
}
