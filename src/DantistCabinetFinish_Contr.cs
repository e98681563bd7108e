/*
 * Runs the closing scene after treatment, with only the selected patient left active. After one
 * second Roza plays her advice animation and one random praise line, then she idles. After another
 * half second the game returns to character selection.
 */
using OBTAVEL;
using OBTAVEL.Audio;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DantistCabinetFinish_Contr : MonoBehaviour
{
	[SerializeField] private SkeletonAnimation animRoza;
	[SerializeField] private List<TypedCharacter> _availableCharacters;

	void Start() {

		var myCharacter = MainGameController.SelectedCharacter;
		InitCariedCharacter(myCharacter);
		StartCoroutine(StartSceneDantistCabinetFinish());
	}

	/// <summary>
	/// Инициализиуем в сцене пациента, который успешно вылечил зубы.
	/// </summary>
	private void InitCariedCharacter(CharNames characterToInit)
	{
		for (int index = 0; index < _availableCharacters.Count; index++)
		{
			var character = _availableCharacters[index];
			// Every entry is toggled, so any character left active in the scene is hidden unless
			// it matches the selection.
			character.gameObject.SetActive(character.Name == characterToInit);
		}
	}



	public IEnumerator StartSceneDantistCabinetFinish () {

		yield return new WaitForSeconds(1);

		animRoza.state.SetAnimation(0, "D_Body_med_advice_on_dental_care", true);

		// The range is 0 to 4. Values 0 to 3 map to r-13 through r-16 and 4 falls to default, so
		// each of the five phrases is equally likely.
		int _rand = Random.Range (0, 5);
		var speechName = string.Empty;
		switch (_rand) {
		
		case 0:
			speechName = "r-13";
			break;
		case 1:
			speechName = "r-14";
			break;
		case 2:
			speechName = "r-15";
			break;
		case 3:
			speechName = "r-16";
			break;
		default:
			speechName = "r-17";
			break;
		}
		// восхищенная фраза
		yield return new WaitForSeconds(AudioControllerBase.PlayVoice(speechName));

		// Idle Roza + monolog minh
		animRoza.state.SetAnimation(0, "D_Body_med_idle", true);

		yield return new WaitForSeconds(0.5f);
		// Возврат к выбору персонажа
		OBTAVEL.SceneLoader.SwitchToScene(OBTAVEL.Scenes.CharSelection);
	}
}
