/*
 * Counts the player's combo during a race, shows the counter from 2 upward and drains a timer bar
 * that ends the combo. IncCombo raises the count and refills the timer. FixedUpdate drains it and
 * resets the combo when it runs low or when the connected car is in a crash effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD_RaceCombo : MonoBehaviour
{

    public GameObject objCombo;
    public Image ComboProgress;
    public Text labelCombo;

    ControllerCar controllerCar;
    int ComboBonusCount;
    /// <summary>
    /// The best combo of the race; Reset does not clear it.
    /// </summary>
    [HideInInspector]
    public int MaxComboInRace;
    float CurrentComboTime;

    void Start()
    {
        
        objCombo.SetActive(false);
    }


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

    public void Reset()
    {
        ComboBonusCount = 0;
        objCombo.SetActive(false);
    }

    /// <summary>
    /// Clamped so callers get at least 1 while no combo is running and never more than 99.
    /// </summary>
    public int GetComboCount
    {
        get { return Mathf.Clamp(ComboBonusCount, 1, 99); }

    }

    public void IncCombo()
    {
        ComboBonusCount += 1;

        if (ComboBonusCount > MaxComboInRace)
        {
            MaxComboInRace = ComboBonusCount;
        }

        if (ComboBonusCount >= 2)
        {
            objCombo.SetActive(true);
        }
        else
        {
            objCombo.SetActive(false);
        }
        CurrentComboTime = GameSettings.ComboBonusTime;
        labelCombo.text = ComboBonusCount.ToString();
    }

    void FixedUpdate()
    {
        if (CurrentComboTime > 0)
        {
            // Bar fill is the remaining share of the full time; with ComboBonusTime 5 and 2.5 s
            // left it is 0.5.
            ComboProgress.fillAmount = CurrentComboTime / GameSettings.ComboBonusTime;
            CurrentComboTime -= Time.fixedDeltaTime;
            // The combo ends once 1 s or less remains, so the bar never drains fully; with
            // ComboBonusTime 5 the last fill shown is near 0.2.
            if (CurrentComboTime <= 1) Reset();
        }

        if (controllerCar != null && controllerCar.Effects.UnderCrashEffects && objCombo.activeSelf)
        {
            Reset();
        }

    }
}
