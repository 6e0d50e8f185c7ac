using UnityEngine;

/// <summary>
/// Traffic: keeps the bots in the four road lines ahead of the player's car at random gaps, moves
/// them at their line's speed and puts those left behind ahead again.
/// </summary>
public class BotGenerator : MonoBehaviour
{
    public GameObject[] Bots;

    const int Seed = 1;
    const float FirstBotDistance = 80f;
    const float MinGap = 20f, MaxGap = 40f;
    const float MinSpawnDistance = 120f;
    // New bots appear this many seconds of driving ahead of the car.
    const float SpawnSeconds = 4f;
    const float BehindDistance = 15f;
    // Below the car's minimum speed of 50, so the player always catches up.
    const float MinBotSpeed = 25f, MaxBotSpeed = 45f;

    ControllerCar Car;
    BotCar[] Traffic;
    float[] LineSpeed = new float[4];

    void OnEnable()
    {
        EventManager.AddListener<ControllerCar>(GameEvent._PlayerCarController, ConnectToActiveCar);
        EventManager.AddListener(GameEvent._CarCrashed, PlaceTraffic);
    }

    void OnDisable()
    {
        EventManager.RemoveListener<ControllerCar>(GameEvent._PlayerCarController, ConnectToActiveCar);
        EventManager.RemoveListener(GameEvent._CarCrashed, PlaceTraffic);
    }

    void ConnectToActiveCar(ControllerCar car)
    {
        Car = car;
        car._BotGenerator = this;
        Random.InitState(Seed);
        // One speed per line, so bots in the same line never run into each other.
        for (int i = 0; i < LineSpeed.Length; i++)
            LineSpeed[i] = Random.Range(MinBotSpeed, MaxBotSpeed);

        Traffic = new BotCar[Bots.Length];
        for (int i = 0; i < Bots.Length; i++)
            Traffic[i] = Bots[i].GetComponent<BotCar>();
        PlaceTraffic();
    }

    /// <summary>
    /// Starts the traffic over ahead of the car, at the start and after a crash, so that no bot is
    /// left just behind the car while it starts again from a stop.
    /// </summary>
    void PlaceTraffic()
    {
        float ahead = FirstBotDistance;
        foreach (BotCar bot in Traffic)
        {
            PlaceBot(bot, ahead);
            ahead += Random.Range(MinGap, MaxGap);
        }
    }

    public void MoveBotGenerator(float carSpeed)
    {
        float spawnDistance = Mathf.Max(MinSpawnDistance, carSpeed / 3.6f * SpawnSeconds);
        foreach (BotCar bot in Traffic)
            bot.Move();
        foreach (BotCar bot in Traffic)
        {
            if (Ahead(bot) < -BehindDistance)
                PlaceBot(bot, Mathf.Max(spawnDistance, Farthest() + Random.Range(MinGap, MaxGap)));
        }
    }

    void PlaceBot(BotCar bot, float ahead)
    {
        int line = Random.Range(0, LineSpeed.Length);
        // In two-way traffic the left lines carry oncoming cars.
        bool isReverse = GameSettings._TrafficType == TrafficGameMode.TwoWay && line < 2;
        Transform car = Car.transform;
        bot.transform.position = car.position + car.forward * ahead;
        bot.transform.rotation = car.rotation;
        bot.Init(Car, line, LineSpeed[line], isReverse);
    }

    float Ahead(BotCar bot)
    {
        return Vector3.Dot(bot.transform.position - Car.transform.position, Car.transform.forward);
    }

    float Farthest()
    {
        float farthest = 0;
        foreach (BotCar bot in Traffic)
            farthest = Mathf.Max(farthest, Ahead(bot));
        return farthest;
    }
}
