/*
 * Runs the in-race pause window on top of the settings behaviour inherited from CommonSettings.
 * OpenWindow freezes game time, shows the window and banner, and stores a callback. Resume or
 * Close hides the window and starts the shared 3-2-1 countdown, which restores time once it ends.
 * Restart and Hangar set time back to normal themselves before leaving the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Events;


public class HUD_RacePause : CommonSettings
{


    public CanvasGroup Background;
    public RectTransform rectWindow;
    public Button btnToHangar;
    public Button btnResume;
    public Button btnClose;
    public Button btnRestart;
    public HUD_ResetGameTimer gameTimer;
    /// <summary>
    /// Callback supplied by whoever opened the window; it runs at the end of CloseWindow.
    /// </summary>
    UnityAction OnClose;


    void OnEnable()
    {
        _OnEnable();
        btnResume.onClick.AddListener(CloseWindow);
        btnClose.onClick.AddListener(CloseWindow);
        btnToHangar.onClick.AddListener(ToHangar);
        btnRestart.onClick.AddListener(Restart);
    }

    void OnDisable()
    {
        _OnDisable();
        btnResume.onClick.RemoveAllListeners();
        btnToHangar.onClick.RemoveAllListeners();
        btnRestart.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
    }

    public void OpenWindow(UnityAction _onClose)
    {
        OnClose = _onClose;

        Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._Click);

        InitQuality();

        Background.alpha = 1;
        Background.gameObject.SetActive(true);

        rectWindow.localScale = Vector3.one;
        rectWindow.gameObject.SetActive(true);

        // Freezing time here is what the countdown in HUD_ResetGameTimer checks later: a time
        // scale of 0 makes it treat the resume as the end of a pause and set time back to 1.
        Time.timeScale = 0;
        ADSControl ads = new ADSControl(); ads.AdsBanner(true);

        ESystem.SetFocus(btnResume.gameObject);
        // The control-type slider is set from the stored enum's numeric value.
        sliderControl.value = (float)PlayerData.CurrentControlType;
    }

    void Restart()
    {
        Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._Click);
        // Time.timeScale is not reset by loading a scene, so it is set back to 1 first; otherwise
        // the reloaded race would stay frozen.
        Time.timeScale = 1;
        SceneFader.ScreenToFade = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        ADSControl ads = new ADSControl(); ads.AdsBanner(false);
    }

    void CloseWindow()
    {
        Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._Click);
        Background.DOFade(0f, 0.2f).OnComplete(() => { Background.gameObject.SetActive(false); });
        rectWindow.DOScale(0.4f, 0.2f).OnComplete(() => { rectWindow.gameObject.SetActive(false); });
        Background.gameObject.SetActive(false);
        rectWindow.gameObject.SetActive(false);
        // -1 never equals the attempt number that triggers the second-attempt timer reset, so
        // resuming from pause cannot restart the Time Attack timer.
        gameTimer.InitReverseTimer(-1);
        ADSControl ads = new ADSControl(); ads.AdsBanner(false);

        if (OnClose != null) OnClose();


    }

    void ToHangar()
    {
        Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._Click);
        ADSControl ads = new ADSControl(); ads.AdsBanner(false);
        Time.timeScale = 1;
        SceneFader.ScreenToFade = 0;
        // The hangar loads only after the 0.5 s fade calls LoadHangar.
        EventManager.Broadcast<int, float, UnityAction>(GameEvent._HUD_Fade, 1, 0.5f, LoadHangar);
    }

    void LoadHangar()
    {
        SceneManager.LoadScene(0);
    }
}
