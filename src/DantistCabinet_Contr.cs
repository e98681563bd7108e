using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the treatment sequence: calm phrase, patient whine, sitting down, Roza's advice, then a
/// camera zoom that loads the DentistsCabinet scene.
/// </summary>
public class DantistCabinet_Contr : MonoBehaviour
{
	[SerializeField] private SkeletonAnimation animRoza;
	[SerializeField] private List<TypedCharacter> _availableCharacters;

	private Camera _camera;
	public List<GameObject> objCamerasPoint;
	private SkeletonAnimation _selectedCharacter;
	private Coroutine _lookAtPatientCoroutine;

	void Start() {
		_camera = Camera.main;

		var myCharacter = MainGameController.SelectedCharacter;

		// The character must be activated before the coroutine starts, because the sequence
		// animates _selectedCharacter.
		InitSelectedCharacter(myCharacter);
		StartCoroutine(StartSceneDantistCabinet(myCharacter));
	}

	/// <summary>
	/// Активируем объект выбранного персонажа.
	/// </summary>
	private void InitSelectedCharacter(CharNames characterName)
	{
		// If no entry matches the name, _selectedCharacter stays null and the treatment step
		// throws.
		for (int index = 0; index < _availableCharacters.Count; index++)
		{
			var character = _availableCharacters[index];
			if (character.Name == characterName)
			{
				character.gameObject.SetActive(true);
				_selectedCharacter = character.GetComponentInChildren<SkeletonAnimation>();
			}
			else
			{
				character.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Произвольная сдокойная фраза для Розы.
	/// </summary>
	private IEnumerator PlayCalmPhrase()
	{
		// The int range is 0 to 2, and the default branch takes 2.
		int _rand = Random.Range (0, 3);
		string calmPhrase = string.Empty;
		switch (_rand) {
		
		case 0:
			calmPhrase = "r-9";
			break;
		case 1:
			calmPhrase = "r-10";
			break;
		default:
			calmPhrase = "r-11";
			break;
		}
		// запускаем анимацию и фразу успокоения
		animRoza.state.SetAnimation(0, "D_Patient_do_not_be_afraid", false);
		// The advice loop is queued behind the one-shot reassurance animation and runs until the
		// phrase audio ends.
		animRoza.state.AddAnimation(0, "D_Body_med_advice_on_dental_care", true, 0);
		// The wait is the value PlaySound returns, so Roza goes back to idle when the phrase ends.
		yield return new WaitForSeconds(AudioController.PlaySound(calmPhrase, StreamGroup.FX));

		// Idle Roza + monolog minh
		animRoza.state.SetAnimation(0, "D_Body_med_idle_2", true);
	}

	/// <summary>
	/// Промежуточный метод который позволит совмещать таймлайн с динамичной речью Розы.
	/// </summary>
	private IEnumerator OpenMouthSpeech()
	{
		if (_lookAtPatientCoroutine != null)
		{
			StopCoroutine(_lookAtPatientCoroutine);
		}

		animRoza.state.SetAnimation(0, "D_Body_med_advice_on_dental_care", true);
		yield return new WaitForSeconds(AudioController.PlaySound("r-12", StreamGroup.FX));

		// Idle Roza + monolog minh
		animRoza.state.SetAnimation(0, "D_Body_med_idle", true);
	}

	/// <summary>
	/// Each stage runs to completion before the next one starts, because the nested enumerators are
	/// yielded.
	/// </summary>
	public IEnumerator StartSceneDantistCabinet (CharNames treatedCharacter) {

		yield return new WaitForSeconds(1);

		yield return PlayCalmPhrase();

		yield return StartPatientTreatment(treatedCharacter);
	}

	private IEnumerator StartPatientTreatment(CharNames patientName)
	{
		var whinePhrase = string.Empty;
		var patientIdleAnim = string.Empty;
		var patientStartAnim = string.Empty;
		var patientSitAnim = string.Empty;
		var patientIdleAnimAfter = string.Empty;
		var animRozaTretment = string.Empty;
		// objCamerasPoint is indexed per character, 0 to 5 in case order, so it needs at least six
		// entries.
		var cameraPoint = Vector3.zero;

		// A name not listed here leaves every animation and phrase empty and the camera target at
		// the origin.
		switch (patientName)
		{
			case CharNames.Drug:			
				patientIdleAnim = "Idle_4_talk"; // пока он гавкает, стоя на одном месте
				patientStartAnim = "sits_in_a_chair"; // запуск анимации посадки (минимальный позитивчик)
				patientSitAnim = "sits_idle"; // анимация сидящего (лечение зубов)
				patientIdleAnimAfter = "sits_idle_2"; // анимация сидения + оценка Розы
				animRozaTretment = "D_body_med_idle_pacient_droog_mama";
				whinePhrase = "d-3";
				cameraPoint = objCamerasPoint[0].transform.position;
				break;
			case CharNames.BabyBoy:
				patientIdleAnim = "Baby_idle_talk_2"; // пока он гавкает, стоя на одном месте
				patientStartAnim = "Baby_sits_in_chair"; // запуск анимации посадки (не позитивчик, сопротивляется)
				patientSitAnim = "Baby_sits_in_chair_idle_1"; // анимация сидящего (лечение зубов)
				patientIdleAnimAfter = "Baby_sits_in_chair_idle"; // анимация сидения + оценка Розы
				animRozaTretment = "D_body_med_idle_pacient_baby_boy";
				whinePhrase = "ml-2";
				cameraPoint = objCamerasPoint[1].transform.position;
				break;
			case CharNames.Papa:
				patientIdleAnim = "Papa_Idle_2_2";
				patientStartAnim = "Papa_sits_in_a_chair";
				patientSitAnim = "Papa_sits_in_a_chair_idle"; 
				patientIdleAnimAfter = "Papa_sits_in_a_chair_idle_2";
				animRozaTretment = "D_body_med_idle_pacient_droog_mama";
				whinePhrase = "p-2";
				cameraPoint = objCamerasPoint[2].transform.position;
				break;
			case CharNames.Mama:
				patientIdleAnim = "Choose_2";
				patientStartAnim = "mama_sit_dent";
				patientSitAnim = "mama_sit_dent_idle"; 
				patientIdleAnimAfter = "mama_sit_dent_idle_2";
				animRozaTretment = "D_body_med_idle_pacient_droog_mama";
				whinePhrase = "m-2";
				cameraPoint = objCamerasPoint[3].transform.position;
				break;
			case CharNames.Genka:
				patientIdleAnim = "0_idle_talk";
				patientStartAnim = "Genka_sits_in_a_chair";
				patientSitAnim = "Genka_sits_in_a_chair_idle"; 
				patientIdleAnimAfter = "Genka_sits_in_a_chair_idle_2";
				animRozaTretment = "D_body_med_idle_pacient_Genka";
				whinePhrase = "g-2";
				cameraPoint = objCamerasPoint[4].transform.position;
				break;
			case CharNames.Liza:
				patientIdleAnim = "Something_Rosochka_I_do_not_believe_you_at_all";
				patientStartAnim = "Liza_sit_chair";
				patientSitAnim = "Liza_sit_chair_1"; 
				patientIdleAnimAfter = "Liza_sit_chair_2";
				animRozaTretment = "D_body_med_idle_pacient_baby_boy";
				whinePhrase = "l-3";
				cameraPoint = objCamerasPoint[5].transform.position;
				break;
		}
	
		// The patient loops the talking animation for as long as the whine phrase plays.
		_selectedCharacter.state.SetAnimation(0, patientIdleAnim, true);

		// После гавканья отрубаем анимацию idle и запоускаем плавную анимацию перехода к стулу.
		// Идем сразу ко второму этапу сцены
		yield return new WaitForSeconds(AudioController.PlaySound(whinePhrase, StreamGroup.FX));
		// Roza switches to her treatment loop at the same moment the patient starts sitting down.
		animRoza.state.SetAnimation(0, animRozaTretment, true);
		_selectedCharacter.state.SetAnimation(0, patientStartAnim, false);
		// This is read after SetAnimation, so the current entry on track 0 is the sitting
		// animation and the wait equals its length.
		float timeToSit = _selectedCharacter.state.GetCurrent(0).animation.duration;
		yield return new WaitForSeconds(timeToSit);

		// Лечение зубов

		_selectedCharacter.state.SetAnimation(0, patientSitAnim, true);
		// по истечению времени на лечение переходим к этапу 3
		yield return new WaitForSeconds(1); // добавил немного времени перед запуском Розы
		// Roza advice on dental care
		yield return OpenMouthSpeech();
	
		// 3 Этап - говорение + время на просмотр зубов молниеносно
		_selectedCharacter.state.SetAnimation(0, patientIdleAnimAfter, true);
		// The move and the zoom both take 2.5 seconds, so they finish together; the scene switches
		// when the zoom to orthographic size 2 completes.
		_camera.transform.DOMove(cameraPoint, 2.5f);
		_camera.DOOrthoSize(2f, 2.5f).OnComplete(() => 
		{
			OBTAVEL.SceneLoader.SwitchToScene(OBTAVEL.Scenes.DentistsCabinet);
		});
	}
}
