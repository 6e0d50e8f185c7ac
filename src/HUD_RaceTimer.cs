/*
 * Drives the on-screen race clock for the traffic modes. Free Ride hides it. Time Attack counts
 * down from the player's start period, adds time whenever a bot bonus event arrives, and calls
 * OnTimeEnd at zero. Any other mode counts up from zero. Init starts the one-second tick; Pause
 * and UnPause stop and restart it, and ResetTimerFor2Attempts refills the clock.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class HUD_RaceTimer : MonoBehaviour
{


    public GameObject objTimeTrial;
    public Text label_TimeTrial;

    /// <summary>
    /// Seconds currently on the clock: remaining time in Time Attack, elapsed time in other modes.
    /// </summary>
    public int TimeAtack_Timer;
    [HideInInspector]
    public int OveralTimeInTimeAtack;

    /// <summary>
    /// Scaled play time in seconds since start or the last refill; it shrinks later bonuses.
    /// </summary>
    float OveralTimer;

    public UnityAction OnTimeEnd;

    public Text txtBonus;
    [HideInInspector]
    public int CurrentTimeBonus;

    RectTransform rectBonus;
    AudioSource TimerSound;


    void OnDisable()
    {
        EventManager.RemoveListener<Vector3, bool>(GameEvent._Bot_BonusChecked, CheckedBotBonus);
    }

    void Start()
    {
        rectBonus = txtBonus.transform as RectTransform;
        txtBonus.gameObject.SetActive(false);
        // The bonus listener is added only in Time Attack, but OnDisable removes it in every mode.
        if (GameSettings._TrafficType != TrafficGameMode.FreeRide)
        {
            objTimeTrial.gameObject.SetActive(true);
            TimeAtack_Timer = 0;

            if (GameSettings._TrafficType == TrafficGameMode.TimeAtack)
            {
                CurrentTimeBonus = PlayerData.TimeAtackPeriod;
                TimeAtack_Timer = PlayerData.StartTimeAtackPeriod;
                OveralTimeInTimeAtack = PlayerData.StartTimeAtackPeriod;
                EventManager.AddListener<Vector3, bool>(GameEvent._Bot_BonusChecked, CheckedBotBonus);
                txtBonus.text = "+" + CurrentTimeBonus;
                TimerSound = objTimeTrial.GetComponent<AudioSource>();
            }
            ShowTime(TimeAtack_Timer);
        }
        else
        {
            objTimeTrial.gameObject.SetActive(false);
        }
    }

    public void Init()
    {
        // First tick one second after Init, then once per second.
        InvokeRepeating("TimeAtackModeTimer", 1f, 1f);
    }

    public void ResetTimerFor2Attempts()
    {
        TimeAtack_Timer = PlayerData.StartTimeAtackPeriod;
        // Refill for the second attempt. Cancelling before re-invoking keeps two ticks from
        // running at once, and clearing OveralTimer restores full-size bonuses.
        OveralTimeInTimeAtack += TimeAtack_Timer;
        OveralTimer = 0f;
        ShowTime(TimeAtack_Timer);

        CancelInvoke("TimeAtackModeTimer");
        InvokeRepeating("TimeAtackModeTimer", 1f, 1f);
    }

    void Update()
    {
        OveralTimer += Time.deltaTime;
    }

    public void Pause()
    {
        if (objTimeTrial.activeSelf)
        {
            CancelInvoke("TimeAtackModeTimer");
        }
    }

    public void UnPause()
    {
        if (objTimeTrial.activeSelf)
        {
            InvokeRepeating("TimeAtackModeTimer", 1f, 1f);
        }
    }

    /// <summary>
    /// The bonus drops by one second per full minute of play, between 3 and TimeAtackPeriod. With a
    /// period of 10, 185 s of play gives 10 - 3 = 7; after 8 minutes 10 - 8 = 2 is raised to 3.
    /// </summary>
    void CheckedBotBonus(Vector3 pos, bool isReverse)
    {
        CurrentTimeBonus = Mathf.Clamp(
                            PlayerData.TimeAtackPeriod - Mathf.FloorToInt(OveralTimer / 60f),
                            3,
                            PlayerData.TimeAtackPeriod
                            );
        TimeAtack_Timer += CurrentTimeBonus;
        OveralTimeInTimeAtack += CurrentTimeBonus;
        txtBonus.text = "+" + CurrentTimeBonus;

        rectBonus.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        txtBonus.gameObject.SetActive(true);
        rectBonus.DOScale(1, 0.5f);

        // Each new bonus restarts the 1.5 s hide delay, so rapid bonuses keep the label up.
        CancelInvoke("HideBonus");
        Invoke("HideBonus", 1.5f);
    }

    void HideBonus()
    {
        txtBonus.gameObject.SetActive(false);
    }

    void TimeAtackModeTimer()
    {
        if (GameSettings._TrafficType == TrafficGameMode.TimeAtack)
        {
            TimeAtack_Timer--;
            // Reaching exactly 0 stops the tick and ends the round; the clamp below keeps the
            // value from going negative.
            if (TimeAtack_Timer == 0)
            {
                CancelInvoke("TimeAtackModeTimer");
                if (OnTimeEnd != null) OnTimeEnd();
            }
        }
        else
        {
            TimeAtack_Timer++;
        }
        TimeAtack_Timer = Mathf.Clamp(TimeAtack_Timer, 0, 999999);
        ShowTime(TimeAtack_Timer);
    }


    void ShowTime(int sec)
    {
        TimeSpan t = TimeSpan.FromSeconds(sec);
        // Only the minutes and seconds parts are shown, so hours drop out: 3725 s shows as
        // "02:05".
        label_TimeTrial.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        if (GameSettings._TrafficType == TrafficGameMode.TimeAtack)
        {
            // From 5 s down, each tick turns the label red, plays the timer sound if sound is on
            // and pulses the label.
            if (sec > 5)
            {
                label_TimeTrial.color = Color.white;
            }
            else
            {
                LastSec();
            }
        }
    }

    void LastSec()
    {
        if (SoundSettings.Sound)
        {
            TimerSound.Play();
        }
        label_TimeTrial.color = Color.red;
        // The zero-length tween jumps the label to 1.5 scale, then the second tween eases it back
        // to 1 over half a second.
        label_TimeTrial.rectTransform.DOScale(1.5f, 0f);
        label_TimeTrial.rectTransform.DOScale(1f, 0.5f);
    }
}
