/*
 * Shows a 3-2-1-GO countdown and then resumes play, either after a pause or after a crash. The
 * coroutine decides which case applies from whether time is frozen when it starts. It counts in
 * real time, so it also runs while the time scale is 0. After a crash it first resets the player's
 * car, which it gets from the _PlayerCarController event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

// This constrol pause game or after crash

public class HUD_ResetGameTimer : MonoBehaviour
{

    public GameObject objReverseTimer;
    public Text txtTimer;

    Coroutine gamepause;
    ControllerCar controllerCar;

    void OnEnable()
    {
        EventManager.AddListener<ControllerCar>(GameEvent._PlayerCarController, ConnectToCarController);
    }

    void OnDisable()
    {
        EventManager.RemoveListener<ControllerCar>(GameEvent._PlayerCarController, ConnectToCarController);
    }

    void ConnectToCarController(ControllerCar _script)
    {
        controllerCar = _script;
    }

    public void InitReverseTimer(int _Attempts)
    {
        // Starting again overwrites the stored handle, so CancelResetTimer can only stop the
        // latest countdown.
        gamepause = StartCoroutine(StartGamePause(_Attempts));
    }

    public void CancelResetTimer()
    {
        if (gamepause != null) StopCoroutine(gamepause);
        objReverseTimer.SetActive(false);
    }

    IEnumerator StartGamePause(int Attempts)
    {
        // A frozen time scale means the pause window started this countdown; any other value is
        // treated as a crash restart.
        bool isPauseMode = Time.timeScale == 0;
        if (!isPauseMode)
        {
            controllerCar.ResetCarAfterCrash();
        }

        objReverseTimer.SetActive(true);

        for (int i = 3; i > 0; i--)
        {
            txtTimer.text = i.ToString();
            // Real-time waits are needed because a pause leaves Time.timeScale at 0, which would
            // stall scaled waits forever.
            yield return new WaitForSecondsRealtime(1);
        }
        txtTimer.text = "GO!!!";
        yield return new WaitForSecondsRealtime(1);
        objReverseTimer.SetActive(false);


        if (isPauseMode)
        {
            Time.timeScale = 1;
        }
        else
        {
            EventManager.Broadcast(GameEvent._ContinueGameAfterCrash);
            // After crash, restart the race timer for the second attempt
            if (GameSettings._TrafficType == TrafficGameMode.TimeAtack && Attempts == 1)
            {
                HUD_RaceTimer race = GetComponent<HUD_RaceTimer>();
                if (race != null)
                {
                    race.ResetTimerFor2Attempts();
                }
            }
            controllerCar.UnlockPedals();
        }
    }
}
