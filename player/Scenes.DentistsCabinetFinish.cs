using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The cured patient (DantistCabinetFinish_Contr keeps only the chosen one) beside Roza,
		/// who praises the doctor; then the round starts again at CharSelection.
		/// </summary>
		static void DentistsCabinetFinish()
		{
			Sprite(Obj("Cabinet"), "cabinet_background", -10);
			GameObject roza = Obj("Roza", null, -4, -1);
			Sprite(roza, "roza");
			var animRoza = Add<SkeletonAnimation>(roza, new { _animationName = "D_Body_med_idle", loop = true });

			GameObject patients = Obj("Patients");
			var characters = new List<TypedCharacter>();
			for (int i = 0; i < 6; i++)
			{
				var name = (CharNames)i;
				GameObject patient = Obj(name.ToString(), patients.transform, 2, -1);
				Sprite(patient, name.ToString().ToLower());
				characters.Add(Add<TypedCharacter>(patient, new { Name = name }));
			}
			Add<DantistCabinetFinish_Contr>(Obj("DentistsCabinetFinish"), new { animRoza, _availableCharacters = characters });
			PauseUi();
			LoadingUi();
		}
	}
}
