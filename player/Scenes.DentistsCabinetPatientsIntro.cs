using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The cabinet before the treatment: Roza by the chair, the six patients (DantistCabinet_Contr
		/// keeps only the chosen one) and a camera point on each one's mouth in the chair.
		/// </summary>
		static void DentistsCabinetPatientsIntro()
		{
			Cabinet();
			Sprite(Obj("Chair", null, 1, -1.5f), "chair", -1);
			var animRoza = Roza();

			GameObject patients = Obj("Patients");
			GameObject points = Obj("CameraPoints");
			var characters = new List<TypedCharacter>();
			var cameraPoints = new List<GameObject>();
			for (int i = 0; i < 6; i++)
			{
				var name = (CharNames)i;
				GameObject patient = Obj(name.ToString(), patients.transform, 1, -1);
				characters.Add(Add<TypedCharacter>(patient, new { Name = name }));
				GameObject body = Obj("Body", patient.transform);
				Sprite(body, name.ToString().ToLower());
				Add<SkeletonAnimation>(body);
				// The chosen patient's mouth, at the camera's depth, where the camera zooms in; the
				// smaller ones sit lower.
				GameObject point = Obj(name + "Mouth", points.transform, 1, name == CharNames.BabyBoy || name == CharNames.Drug ? -0.5f : 0.5f);
				point.transform.position += new Vector3(0, 0, -10);
				cameraPoints.Add(point);
			}

			Add<DantistCabinet_Contr>(Obj("DentistsCabinet"), new
			{
				animRoza,
				_availableCharacters = characters,
				objCamerasPoint = cameraPoints,
			});
			PauseUi();
			LoadingUi();
		}
	}
}
