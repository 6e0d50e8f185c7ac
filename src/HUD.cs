/*
 * Runs the in-race heads-up display. It waits for the player car's controller to arrive by event,
 * then pops in the control buttons and starts the race timer. On every physics step it copies the
 * car's speed, distance, meters and health into labels and builds a distance-based score.
 * Near-miss events add combo-scaled bonuses. Crashes and timer expiry lead, by traffic mode,
 * either to a delayed continue with a reverse countdown or to a game-over sequence, which offers
 * one continue through HUD_FinalContinue before Finish reports XP, achievements and the final
 * table.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Start fetches these three siblings with GetComponent, and the attributes make Unity add them
/// when HUD is attached.
/// </summary>
[RequireComponent(typeof(HUD_RaceTimer))]
[RequireComponent(typeof(HUD_ResetGameTimer))]
[RequireComponent(typeof(HUD_RaceCombo))]
public class HUD : MonoBehaviour
{
    public Image JumpMeter;
    public Image BoostMeter;
    [Header("Control Buttons")]
    [Space(20)]
    public GameObject[] objControls;
    public GameObject[] objAccel;
    public GameObject[] objBreak;
    public GameObject objSteerLeft;
    public GameObject objSteerRight;
    public GameObject objJump;
    public GameObject objBoost;
    public Button buttonSettings;
    public Button buttonSwitchCam;
    [Header("Labels")]
    [Space(20)]
    public Text labelHealth;
    public Text labelSpeed;
    public Text labelDistanceMeter;
    public Text labelScore;
    public Text labelHightSpeed;
    public Text labelBonus;
    public RectTransform labelNewRecord;
    [Header("Finals")]
    [Space(20)]
    public GameObject objControlLocker;
    public HUD_FinalContinue _HUD_FinalContinue;
    public HUD_FinalTable FinalTable;
    public CanvasGroup BrokenGlass;
    public CanvasGroup BrokenGlassLight;

    [Space(20)]
    public GameObject objHightSpeed;
    public GameObject objHealth;
    public GameObject objScore;
   
    public CameraCantroller _CameraController;
    public HUD_RacePause _HUD_RacePause;

    private ControllerCar controllerCar;

    private int Score;
    /// <summary>
    /// Keeps fractional distance points and near-miss bonuses; Score is this value rounded.
    /// </summary>
    private float fScore;
    /// <summary>
    /// Holds the floored distance at the last FixedUpdate, so each step scores only the newly
    /// covered whole units.
    /// </summary>
    private float DistanceInPrevFrame;
    /// <summary>
    /// Counts near misses outside TimeAtack and drives the XP bonus in Finish.
    /// </summary>
    private int BonusCount;
    private Vector3 DefBonusLabelPosition;
    float MaxSpeedTime;
    /// <summary>
    /// Read from the car's addons and used as divisors for the meter fill.
    /// </summary>
    int MaxJumpTime, MaxBoostTime;
    /// <summary>
    /// The last health seen, compared each step to detect damage and in ShowGameOver reset to full
    /// on a continue.
    /// </summary>
    float currentHealth;
    /// <summary>
    /// The number of continues used; at 0 ShowGameOver still offers the continue window.
    /// </summary>
    int Attempts;

    HUD_RaceTimer RaceTimer;
    HUD_ResetGameTimer ResetGameTimer;
    HUD_RaceCombo RaceCombo;

    int CurrenHiScore;
    /// <summary>
    /// Keeps the new-record popup to once per race.
    /// </summary>
    bool HiScoreLabelShow;
    int MaxSpeedInRace;
    HUD_TextEffects _HUD_TextEffects;


    private void Awake()
    {
        // Awake runs before Start, so only the current control layout is visible from the first
        // frame.
        CheckControlType();
    }

    void Start()
    {
        ResetGameTimer = GetComponent<HUD_ResetGameTimer>();
        RaceCombo = GetComponent<HUD_RaceCombo>();
        RaceTimer = GetComponent<HUD_RaceTimer>();
        _HUD_TextEffects = GetComponent<HUD_TextEffects>();

        // The default spot is captured before hiding and is reused when the camera is inside the
        // car.
        DefBonusLabelPosition = labelBonus.transform.position;
        labelBonus.gameObject.SetActive(false);
        Attempts = 0;
        // These stay hidden until InitButton pops them in once the car connects.
        objJump.SetActive(false);
        objBoost.SetActive(false);
        buttonSwitchCam.gameObject.SetActive(false);
        buttonSettings.gameObject.SetActive(false);
        if(GameSettings._TrafficType== TrafficGameMode.TimeAtack)
        {
            objHealth.SetActive(false);
        }
        if(GameSettings._TrafficType == TrafficGameMode.FreeRide)
        {
            objScore.SetActive(false);
            objHealth.SetActive(false);
        }

        HiScore _localhiscore = new HiScore();
        CurrenHiScore = _localhiscore.GetCarHiScore(PlayerData.ActiveCar);
    }

    void OnEnable()
    {
        // ConnectToActiveCar sets controllerCar, and the other handlers here read it, so this
        // event must arrive before near misses or crashes.
        EventManager.AddListener<ControllerCar>(GameEvent._PlayerCarController, ConnectToActiveCar);
        EventManager.AddListener<Vector3, bool>(GameEvent._Bot_BonusChecked, CheckedBotBonus);
        EventManager.AddListener(GameEvent._CarCrashed, CarCrashed);
        buttonSettings.onClick.AddListener(OnPause);
        buttonSwitchCam.onClick.AddListener(_CameraController.SwitchCamera);
    }

    void OnDisable()
    {
        EventManager.RemoveListener<ControllerCar>(GameEvent._PlayerCarController, ConnectToActiveCar);
        EventManager.RemoveListener<Vector3, bool>(GameEvent._Bot_BonusChecked, CheckedBotBonus);
        EventManager.RemoveListener(GameEvent._CarCrashed, CarCrashed);
        buttonSettings.onClick.RemoveAllListeners();
        buttonSwitchCam.onClick.RemoveAllListeners();
    }




    void OnPause()
    {
        _HUD_RacePause.OpenWindow(OnPauseClose);
    }

    void OnPauseClose()
    {
        // The control type may have changed in the pause window, so the layout is rebuilt, then
        // the pedals, and for button control the steering arrows, are shown again.
        CheckControlType();
        if (PlayerData.CurrentControlType == ControlType.Button)
        {
            objSteerLeft.SetActive(true);
            objSteerRight.SetActive(true);
        }

        objBreak[(int)PlayerData.CurrentControlType].SetActive(true);
        objAccel[(int)PlayerData.CurrentControlType].SetActive(true);
    }


    /// <summary>
    /// Hides every pedal pair and both steering buttons and shows only the current layout
    /// container; the buttons inside stay hidden until InitButton or OnPauseClose turns them on.
    /// </summary>
    void CheckControlType()
    {
        Debug.Log("SET CONTROL : " + PlayerData.CurrentControlType);

        for (int i = 0; i < objControls.Length; i++)
        {
            objAccel[i].SetActive(false);
            objBreak[i].SetActive(false);
        }
        objSteerLeft.SetActive(false);
        objSteerRight.SetActive(false);
        for (int i = 0; i < objControls.Length; i++)
        {
            objControls[i].SetActive(false);
        }
        objControls[(int)PlayerData.CurrentControlType].SetActive(true);
    }

    /// <summary>
    /// Jump and boost are always shown, but when the car reports the ability off they are dimmed to
    /// 40% alpha, made unclickable by clearing blocksRaycasts, and their meter is emptied. Only
    /// after all buttons appear are the pedals unlocked and the race timer started.
    /// </summary>
    public void InitButton()
    {
        ShowButtonWithEffect(objJump);
        if (!controllerCar.JumpStatus)
        {
            CanvasGroup cg_jump = objJump.GetComponent<CanvasGroup>();
            cg_jump.alpha = .4f;
            cg_jump.blocksRaycasts = false;
            JumpMeter.fillAmount = 0;
        }
        ShowButtonWithEffect(objBoost);
        if (!controllerCar.BoostStatus)
        {
            CanvasGroup cg_boost = objBoost.GetComponent<CanvasGroup>();
            cg_boost.alpha = .4f;
            cg_boost.blocksRaycasts = false;
            BoostMeter.fillAmount = 0;
        }
        ShowButtonWithEffect(objBreak[(int)PlayerData.CurrentControlType]);
        ShowButtonWithEffect(objAccel[(int)PlayerData.CurrentControlType]);

        if (PlayerData.CurrentControlType == ControlType.Button)
        {
            ShowButtonWithEffect(objSteerLeft);
            ShowButtonWithEffect(objSteerRight);
        }

        ShowButtonWithEffect(buttonSwitchCam.gameObject);
        ShowButtonWithEffect(buttonSettings.gameObject);
        controllerCar.UnlockPedals();

        RaceTimer.Init();
        RaceTimer.OnTimeEnd += OnTimeEnd;
    }

    void ShowButtonWithEffect(GameObject button)
    {
        // Starting from scale zero and tweening to 1 over 0.3 s with OutBack overshoot gives a
        // pop-in.
        button.transform.localScale = Vector3.zero;
        button.SetActive(true);
        button.transform.DOScale(1, .3f).SetEase(Ease.OutBack);
    }

    private void OnTimeEnd()
    {
        // Cancels a pending time-attack continue from CarCrashed so it cannot restart play after
        // time has run out.
        CancelInvoke("ContinueInCheckInTimeMode");

        controllerCar.OnTimerEnd();
        ResetGameTimer.CancelResetTimer();
        StartCoroutine(ShowGameOver());

    }


    private void ConnectToActiveCar(ControllerCar _script)
    {
        controllerCar = _script;
        controllerCar.Effects.BrokenGlass = BrokenGlass;
        controllerCar.Effects.BrokenGlassLight = BrokenGlassLight;

        Addon[] _addon = CarsSettings.Inst.GetAddonsList(PlayerData.ActiveCar);
        if (_addon != null)
        {
            // Each addon slot is found by its CarPropery index; with a null list the previous
            // values are kept.
            MaxJumpTime = _addon[(int)CarPropery._Jump].Data;
            MaxBoostTime = _addon[(int)CarPropery._Boost].Data;
        }

        labelHealth.text = controllerCar.CarHealth.ToString();
        currentHealth = controllerCar.CurrentCarHealth;
        InitButton();
    }


    private void CarCrashed()
    {
        RaceCombo.Reset();
        // In TimeAtack a continue is scheduled after 2 s only when the timer holds more than 5,
        // otherwise none is scheduled here; FreeRide always continues; every other mode zeroes
        // health and goes to game over.
        if (GameSettings._TrafficType == TrafficGameMode.TimeAtack)
        {
            if (RaceTimer.TimeAtack_Timer > 5)
                Invoke("ContinueInCheckInTimeMode", 2f);
            return;
        }
        if (GameSettings._TrafficType == TrafficGameMode.FreeRide)
        {
            Invoke("ContinueInFreeRideMode", 2f);
            return;
        }
        labelHealth.text = "0";
        StartCoroutine(ShowGameOver());
    }

    /// <summary>
    /// After a 2 s wait the locker blocks input. On the first game over the continue window shows
    /// the score and the higher of score and stored record, e.g. 1500 against 1200 shows 1500.
    /// Accepting restores full health as the baseline, counts the attempt and starts the reverse
    /// timer; declining, or any later game over, calls Finish.
    /// </summary>
    IEnumerator ShowGameOver()
    {
        yield return new WaitForSeconds(2);
        objControlLocker.SetActive(true);
        if (Attempts == 0)
        {
            _HUD_FinalContinue.ShowWindow(result =>
            {
                if (result)
                {
                    currentHealth = controllerCar.CarHealth;
                    Attempts++;
                    objControlLocker.SetActive(false);
                    ResetGameTimer.InitReverseTimer(Attempts);
                }
                else
                {
                    Finish();
                }
            }, Score, Score > CurrenHiScore ? Score : CurrenHiScore);
        }
        else
        {
            Finish();
        }
    }

    void Finish()
    {
        RaceTimer.Pause();

        // In TwoWay an extra half of the XP is passed as expInDuel, with integer division, so exp
        // 45 gives 22.
        int exp = CarsSettings.Inst.GetXPBonus(PlayerData.ActiveCar, BonusCount);
        int expInDuel = 0;
        if (GameSettings._TrafficType == TrafficGameMode.TwoWay)
        {
            expInDuel = exp / 2;
        }
        CalcAchievement();
        // Score is re-rounded from fScore inside the call, so the table gets the latest value.
        FinalTable.ShowFinalTable(Score = Mathf.RoundToInt(fScore), Mathf.FloorToInt(controllerCar.CarDistance), BonusCount, MaxSpeedTime, expInDuel, exp, CurrenHiScore);
    }

    void CalcAchievement()
    {
        GPSAchievements _GPSAchievements = new GPSAchievements();
        // The thresholds are strict and independent, so a max combo of 12 unlocks the 5 and 10
        // achievements but not 15.
        if (RaceCombo.MaxComboInRace > 5)
        {
            _GPSAchievements.SetAchievements("ACHIEVEMENT_COMBO_5_ID");
        }
        if (RaceCombo.MaxComboInRace > 10)
        {
            _GPSAchievements.SetAchievements("ACHIEVEMENT_COMBO_10_ID");
        }
        if (RaceCombo.MaxComboInRace > 15)
        {
            _GPSAchievements.SetAchievements("ACHIEVEMENT_COMBO_15_ID");
        }

        if(MaxSpeedInRace>210)
        {
            _GPSAchievements.SetAchievements("ACHIEVEMENT_SPEED_210_ID");
        }
        if(GameSettings._TrafficType== TrafficGameMode.TimeAtack)
        {
            if(RaceTimer.OveralTimeInTimeAtack>100)
            {
                _GPSAchievements.SetAchievements("ACHIEVEMENT_TIME_100_ID");
            }
            if (RaceTimer.OveralTimeInTimeAtack > 500)
            {
                _GPSAchievements.SetAchievements("ACHIEVEMENT_TIME_500_ID");
            }
            if (RaceTimer.OveralTimeInTimeAtack > 1000)
            {
                _GPSAchievements.SetAchievements("ACHIEVEMENT_TIME_1000_ID");
            }
        }
    }

    private void ContinueInCheckInTimeMode()
    {
        objControlLocker.SetActive(false);
        // Attempts moves from 1 to 2 but stays 0 when no continue was used yet, so a later game
        // over can still offer the window.
        if (Attempts == 1)
            Attempts++;
        ResetGameTimer.InitReverseTimer(Attempts);
    }

    /// <summary>
    /// FreeRide never changes Attempts, so the countdown always gets the same count.
    /// </summary>
    private void ContinueInFreeRideMode()
    {
        objControlLocker.SetActive(false);
        ResetGameTimer.InitReverseTimer(Attempts);
    }

    private void CheckedBotBonus(Vector3 pos, bool isReverse)
    {
        // Near misses below speed 100 are ignored, and an inactive car or FreeRide only plays the
        // sound.
        if (controllerCar.CarSpeed < 100)
            return;
        if (!controllerCar.isActive || GameSettings._TrafficType == TrafficGameMode.FreeRide)
        {
            Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._NearMiss);
            return;
        }

        if (!controllerCar.CameraInCar)
        {
            Vector3 botScreenPos = _CameraController.ActiveCamera.WorldToScreenPoint(pos);
            labelBonus.transform.position = botScreenPos;
        }
        else
        {
            labelBonus.transform.position = DefBonusLabelPosition;
        }
        int _bonus = 0;
        // TimeAtack shows the timer's time bonus without touching score or combo. Other modes
        // raise the combo first, then score BotCheckBonus × combo, doubled for reverse traffic;
        // e.g. bonus 10 with combo 3 in reverse gives 60.
        if (GameSettings._TrafficType == TrafficGameMode.TimeAtack)
        {
            _bonus = RaceTimer.CurrentTimeBonus;
        }
        else
        {
            BonusCount++;
            RaceCombo.IncCombo();
            _bonus = GameSettings.BotCheckBonus * RaceCombo.GetComboCount;
            if (isReverse)
                _bonus *= 2;
            fScore += _bonus;
        }
        Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._NearMiss);
        labelBonus.text = "+" + _bonus.ToString();
        // Killing running tweens lets a quick second near miss restart the popup instead of being
        // hidden by the first one's shrink.
        labelBonus.transform.DOKill();
        labelBonus.transform.localScale = new Vector3(.5f, .5f, .5f);
        labelBonus.gameObject.SetActive(true);

        labelBonus.transform.DOScale(1, .2f).SetEase(Ease.OutBack);
        labelBonus.transform.DOScale(.5f, .2f).SetEase(Ease.OutBack).SetDelay(1).OnComplete(() =>
        {
            labelBonus.gameObject.SetActive(false);
        });
    }
    private void Update()
    {
        // With a joystick connected the Pause input button opens the same pause window as the
        // settings button.
        if (ESystem.isJoyConnectted)
        {
            string btn_stop = "Pause";
            if (Input.GetButtonDown(btn_stop))
            {
                OnPause();
            }
        }
    }

    private void FixedUpdate()
    {
        if (controllerCar != null)
        {
            int speed = Mathf.RoundToInt(controllerCar.CarSpeed);
            if (speed > MaxSpeedInRace)
            {
                MaxSpeedInRace = speed;
            }
            labelSpeed.text = speed.ToString();
            if (controllerCar.JumpStatus)
                JumpMeter.fillAmount = .75f * (controllerCar.CurrentJumpTime / MaxJumpTime);
            if (controllerCar.BoostStatus)
                BoostMeter.fillAmount = .75f * (controllerCar.CurrentBostTime / MaxBoostTime);

            float distance = Mathf.Floor(controllerCar.CarDistance);
            labelDistanceMeter.text = distance.ToString();

            // Above speed 120 each new metre scores 1 point, otherwise 0.5; e.g. distance 100 to
            // 103 at speed 90 adds 1.5.
            float addCoeff = 1f;
            if (speed > 120)
            {
                objHightSpeed.SetActive(true);
                MaxSpeedTime += Time.fixedDeltaTime;
                labelSpeed.color = Color.green;
                addCoeff = 1f;
                // Shown with one decimal, right-aligned to width 3.
                labelHightSpeed.text = string.Format("{0,3:N1}", MaxSpeedTime);
            }
            else
            {
                objHightSpeed.SetActive(false);
                labelSpeed.color = Color.white;
                addCoeff = .5f;
            }

            fScore += (distance - DistanceInPrevFrame) * addCoeff;
            Score = Mathf.RoundToInt(fScore);

            // The popup needs more than 1000 points and an existing positive record that has been
            // beaten.
            if (!HiScoreLabelShow && Score > 1000 && CurrenHiScore > 0 && Score > CurrenHiScore)
            {
                HiScoreLabelShow = true;
                labelNewRecord.localScale = new Vector3(3, 3, 3);
                labelNewRecord.gameObject.SetActive(true);
                labelNewRecord.DOScale(1, .3f);
                labelNewRecord.DOScale(.3f, .3f).SetDelay(2).OnComplete(() =>
                    {
                        labelNewRecord.gameObject.SetActive(false);
                    });
                Race_Sound.Inst.PlaySound(Race_Sound.SoundClipType._NewRecord);
            }

            labelScore.text = Score.ToString();
            DistanceInPrevFrame = distance;

            float leftHealth = controllerCar.CurrentCarHealth;
            if (leftHealth < currentHealth)
            {
                // The loss is rounded up, so health 80 falling to 72.4 shows 8.
                _HUD_TextEffects.DecHealth(Mathf.CeilToInt(currentHealth - leftHealth));
                currentHealth = leftHealth;
            }
            // Rounding up keeps a fraction of health left from showing as 0.
            labelHealth.text = Mathf.CeilToInt(controllerCar.CurrentCarHealth).ToString();
        }
    }
}
