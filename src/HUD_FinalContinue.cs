/*
 * Shows the continue-or-finish window after a game over and returns the choice through the
 * callback given to ShowWindow. It reports true when the player spends a heart or finishes a
 * rewarded video, and false on Finish or when the 10 s countdown runs out. With no hearts, a
 * heart-adding panel replaces the window; FB success credits hearts, and both outcomes bring the
 * window back. Start picks one of two layouts by traffic mode, and SetActiveBtn focuses that
 * layout's video button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Facebook.Unity;

public class HUD_FinalContinue : MonoBehaviour {

    public GameObject objWindow;
    public Button buttonUse1heart;
    public Button buttonViewVideoAd;
    public Button buttonViewVideoAd2;
    public Button buttonFinish;
	public Button buttonConnectToFB;
	public Button buttonCloseFB;
    public Text labelTimer;
    public Text labelCountHearts;
	public Text labelFBStatus;
    public GameObject objAddHeart;

    public GameObject objType1, objType2;
    public Text labelCurrentScore;
    public Text labelHiScore;

    UnityAction<bool> Callback;

	private float ShowTime=10f;
    private float CurrentTime;

    /// <summary>
    /// Cleared as soon as the player picks heart, video or finish, so the countdown cannot finish
    /// the race while an ad or the heart panel is open.
    /// </summary>
    bool useTimer;


    void Start()
    {
        if (GameSettings._TrafficType == TrafficGameMode.TimeAtack)
        {
            objType1.SetActive(false);
            objType2.SetActive(true);
        }
        else
        {
            objType1.SetActive(true);
            objType2.SetActive(false);
        }
    }

    void OnEnable()
    {
        buttonFinish.onClick.AddListener(OnFinish);
        buttonUse1heart.onClick.AddListener(OnUseHeart);
        buttonViewVideoAd.onClick.AddListener(OnViewVideo);
        buttonViewVideoAd2.onClick.AddListener(OnViewVideo);
        buttonConnectToFB.onClick.AddListener(AddHeart);
        buttonCloseFB.onClick.AddListener(CloseFacebookWindow);
    }

    void OnDisable()
    {
        buttonFinish.onClick.RemoveAllListeners();
        buttonUse1heart.onClick.RemoveAllListeners();
        buttonViewVideoAd.onClick.RemoveAllListeners();
        buttonViewVideoAd2.onClick.RemoveAllListeners();
        buttonConnectToFB.onClick.RemoveAllListeners();
        buttonCloseFB.onClick.RemoveAllListeners();
    }

    public void ShowWindow(UnityAction<bool> _callback,int score,int hiscore)
    {
        // Setting the time scale to 1 makes the deltaTime countdown in Update advance even if the
        // game was slowed.
        Time.timeScale = 1;
        Callback = _callback;
         objWindow.SetActive(true);
        labelCountHearts.text = "1";
        CurrentTime = ShowTime;
        useTimer = true;
        labelCurrentScore.text = score.ToString();
        labelHiScore.text = hiscore.ToString();
        SetFBStatus();
		new ADSControl().AdsBanner(true);
        SetActiveBtn();
    }

    void SetFBStatus()
    {
        // Only hides the status label; nothing here shows it again.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            labelFBStatus.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (CurrentTime > 0 && useTimer)
        {
            CurrentTime -= Time.deltaTime;
            labelTimer.text = string.Format("{0,2:N0}", Mathf.RoundToInt(CurrentTime));
            // Ending with the window still visible reports false, the same as pressing Finish.
            if(CurrentTime<=0 && objWindow.activeSelf)
            {
                OnFinish();
            }
        }
    }

	void OnFinish(){
		new ADSControl().AdsBanner(false);
		objWindow.SetActive(false);
        useTimer = false;
		if (Callback != null)
			Callback(false);
	}

    void OnUseHeart()
    {
        useTimer = false;
        int heartCount= PlayerData.Currency_GET(GameCurrency.Heart);
        // With hearts, one is spent and true is reported. Without, the heart panel replaces the
        // window and the callback is not called.
        if (heartCount > 0)
        {
            new ADSControl().AdsBanner(false);
            objWindow.SetActive(false);
            PlayerData.Currency_DEC(GameCurrency.Heart, 1);
            if (Callback != null)
                Callback(true);
        }
        else
        {
            objWindow.SetActive(false);
            objAddHeart.SetActive(true);

            ESystem.SetFocus(buttonConnectToFB.gameObject);
        }
    }

	void OnViewVideo(){
        useTimer = false;
        new ADSControl().ShowVideo(OnRewerderVideo);
	}

	void OnRewerderVideo(bool status)
	{
		// A failed or skipped video leaves the window open with the countdown stopped and no
		// callback.
		if (status) {
			objWindow.SetActive (false);
			new ADSControl().AdsBanner(false);
			if(Callback!=null)
				Callback (true);
		}
	}

    #region FB

    void AddHeart()
    {
        FBManager _FBManager = new FBManager();
        _FBManager.AddHeart(OnFBSucces, OnFBError);
    }
    void OnFBSucces(int NewUserCount)
	{		
		// Credits as many hearts as the FB call reports before returning to the window.
		PlayerData.Currency_INC(GameCurrency.Heart, NewUserCount);
		CloseFacebookWindow();
			SetFBStatus();
	}

	void OnFBError()
	{
		Debug.Log("Error FB Login");
		SetFBStatus();
		CloseFacebookWindow();
	}

	void CloseFacebookWindow()
	{
		objAddHeart.SetActive(false);
		objWindow.SetActive(true);
        SetActiveBtn();
	}

    void SetActiveBtn()
    {
        // Focus goes to the video button of whichever layout Start made visible.
        if (objType1.activeSelf)
            ESystem.SetFocus(buttonViewVideoAd.gameObject);
        else
            ESystem.SetFocus(buttonViewVideoAd2.gameObject);
    }

    #endregion
}
