/*
 * Prepares the race scene for the chosen car. Awake builds car settings when none exist and starts
 * a 2 s fade. Start keeps only the player's active car, destroys the rest and then enables the bot
 * generator.
 */
using UnityEngine;
using UnityEngine.Events;

public class InitPlayerCar : MonoBehaviour
{

    public GameObject[] Cars;
    public GameObject BotGenerator;

    public ScriptableCarSettings CarSets;


    void Awake()
    {
        if (CarsSettings.Inst == null) // Must: for test only
        {
            CarsSettings c = new CarsSettings();
            c.Init(CarSets);
        }
        EventManager.Broadcast<int, float, UnityAction>(GameEvent._HUD_Fade, 0, 2f, null);
    }

    void Start()
    {

        for (int i = 0; i < Cars.Length; i++)
        {
            if (i == PlayerData.ActiveCar)
            {
                Cars[PlayerData.ActiveCar].SetActive(true);
            }
            else
            {
                Destroy(Cars[i]);
            }
        }

        // Bots are switched on only after the unused cars are destroyed.
        BotGenerator.SetActive(true);
    }
}
