using UnityEngine;

/// <summary>
/// Drives a car along its forward axis at a speed in km/h each fixed step, turned by a road
/// direction, and counts the metres driven.
/// </summary>
public class CarMover
{
    // Degrees turned per metre driven for each unit of the direction.
    const float TurnPerMetre = 1f;

    Transform Car;

    public float Distance { get; private set; }

    /// <summary>
    /// A bot is moved sideways onto its road line, and a reverse bot is turned to face the
    /// oncoming traffic.
    /// </summary>
    public CarMover(Transform car, int startLine, bool isBot, bool isReverse)
    {
        Car = car;
        if (isBot)
            Car.position += Car.right * PlayerData.GetRoadLinePosition(startLine);
        if (isReverse)
            Car.Rotate(0, 180, 0, Space.Self);
    }

    public void Move(Vector2 direct, float speed)
    {
        float step = speed / 3.6f * Time.fixedDeltaTime;
        // X turns left or right and Y up or down, as DirectBuilder gives them.
        Car.Rotate(-direct.y * TurnPerMetre * step, direct.x * TurnPerMetre * step, 0, Space.Self);
        Car.position += Car.forward * step;
        Distance += step;
    }
}
