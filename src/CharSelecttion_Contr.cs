/*
 * Drives the character-selection scene. On Start it subscribes to each button's selection event
 * and loops random voice tips. A selection stores the character in MainGameController, plays that
 * character's reaction and locks all buttons, then hands a switch to the patient intro scene to
 * DelayedCallHandler.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class CharSelecttion_Contr : MonoBehaviour
{
	[SerializeField] private int _minDeltaBetweenTips;
	[SerializeField] private int _maxDeltaBetweenTips;
	[SerializeField] private List<BtnSelectChar> _charactersButtons;

	private RandomList<string> _randomizedPrases;

	void Start ()
	{
		// The tip coroutine draws its voice names from these three through RandomList.
		_randomizedPrases = new RandomList<string>(new List<string>() { "r-6", "r-7", "r-8" });

		InitCharacters();

		StartCoroutine(RandStartPhrases());
	}

	private void InitCharacters()
	{
		for (int index = 0; index < _charactersButtons.Count; index++)
		{
			var btn = _charactersButtons[index];

			btn.OnCharacterSelected += CharacterSelectHolder;
		}
	}

	private void CharacterSelectHolder(BtnSelectChar selectedCharacter)
	{
		MainGameController.SelectedCharacter = selectedCharacter.CharName; // передаем выбранного пользователем персонажа

		AudioControllerBase.PlayVoice(selectedCharacter.SelectionReactionName); // запускаем реакцию персонажа на выбор.
		
		// Деактивируем кнопки после выбора
		foreach (var button in _charactersButtons)
		{
			// Turning off every collider keeps further taps from reaching the buttons, so the
			// stored choice is not overwritten and no second scene switch is queued.
			button.SetButtonTouchableState(false);
		}

		DelayedCallHandler.Invoke
		(
			this,
			() => 
			{
				SceneLoader.SwitchToScene(Scenes.DentistsCabinetPatientsIntro);
			},
			2
		);
	}	

	public IEnumerator RandStartPhrases ()
	{
        while(true) {
			// ждем ровно столько, сколько длится дорожка. 
			yield return new WaitForSeconds(AudioControllerBase.PlayVoice(_randomizedPrases.Get()));

			// В корутину встраиваем задержку, ведь следующую фразу надо запустить через n секунд
			int randomizedTipsDelta = Random.Range(_minDeltaBetweenTips, _maxDeltaBetweenTips);
			// Integer Random.Range excludes its upper bound, so a min of 3 and a max of 6 give a
			// pause of 3, 4 or 5 seconds after each tip ends.
			yield return new WaitForSeconds(randomizedTipsDelta);
        }
    }
}
