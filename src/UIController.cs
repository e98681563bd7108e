/*
 * Runs the in-game pause menu: BtnPause shows the fader, sets pause through PauseManager and
 * slides the resume and main-menu buttons in, while BtnResume reverses this and returns the pause
 * and skip buttons to positions stored in Awake. Start may then adjust the stored pause-button
 * height. Every tween uses SetUpdate(true), so it keeps moving even when Time.timeScale is 0.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using Analytics = UnityEngine.Analytics;
using UnityEngine.UI;
using OBTAVEL.ADS;
using OBTAVEL.UI;
using OBTAVEL.Audio;
using OBTAVEL.Localization;

public class UIController : MonoBehaviour {

    public RectTransform PauseButton;
    public RectTransform ResumeButton;
    public RectTransform MainMenuButton;
    public RectTransform SkipButton;

    public GameObject Fader;

    public bool IsPause;
    public bool alighnPause;

    /// <summary>
    /// Holds whichever controller ran Awake most recently.
    /// </summary>
    public static UIController Instance;

    Vector3 SettingsPos;
    Vector3 SkipBtnPos;

    void Awake ()
    {
        // The pause button's resting spot, where BtnResume slides it back to.
        SettingsPos = PauseButton.anchoredPosition;

        // SkipButton is optional, and every use of it is null-checked.
        if (SkipButton != null)
        {
            SkipBtnPos = SkipButton.anchoredPosition;
        }

        Instance = this;
    }
    
    void Start()
    {

        if (CameraAspectBehaviour.Instance && CameraAspectBehaviour.Instance.GetAspect() == OBTAVEL.UI.Aspects.iPad && alighnPause)
        {
            // Only the stored y changes to -100; the button moves there the next time BtnResume
            // runs.
            SettingsPos.Set(SettingsPos.x, -100.0f, SettingsPos.z);
        }

        Time.timeScale = 1f;
    }

    public void BtnPause ()
    {
        Fader.SetActive (true);

		OBTAVEL.PauseManager.SetPause(true);

        if (SkipButton != null)
        {
            // For example, a SettingsPos.x of 60 sends the skip button to x = -120, keeping its
            // own y.
            SkipButton.DOAnchorPos(new Vector2(-(SettingsPos.x + SettingsPos.x), SkipBtnPos.y), 0.5f).SetUpdate(true);
        }

        ResumeButton.DOAnchorPos(new Vector2(100f, 0), 1f).SetUpdate(true).SetEase(Ease.OutBack);

        MainMenuButton.DOAnchorPos(new Vector2(-100f, 0), 1f).SetUpdate(true).SetEase(Ease.OutBack);
        IsPause = true;
    }

    public void BtnResume ()
    {
        Fader.SetActive (false);
		OBTAVEL.PauseManager.SetPause(false);

        if (SkipButton != null)
        {
            SkipButton.DOAnchorPos(SkipBtnPos, 0.5f).SetUpdate(true);
        }

        // Slides the buttons from ±100 back out to ±470.
        ResumeButton.DOAnchorPos(new Vector2(470f, 0), 1f).SetUpdate(true);

        MainMenuButton.DOAnchorPos(new Vector2(-470f, 0), 1f).SetUpdate(true);
        
        PauseButton.DOAnchorPos(SettingsPos, 0.5f).SetUpdate(true);
        IsPause = false;
    }

    public void BtnRestart ()
    {
		OBTAVEL.PauseManager.SetPause(false);
    }

    public void BtnMainMenu ()
    {
		// Pause is cleared before the scene switch.
		OBTAVEL.PauseManager.SetPause(false);
		OBTAVEL.SceneLoader.SwitchToScene(OBTAVEL.Scenes.MainMenu);		
    }
}
