using UnityEngine;

/// <summary>
/// One traffic car: hits the player's car once per pass, or counts as a near miss when it enters
/// the car's BonusChecker zone untouched.
/// </summary>
public class BotCar : MonoBehaviour
{
    ControllerCar Player;
    CarMover Mover;
    float Speed;
    bool isReverse;
    bool Touched;
    bool BonusChecked;

    public void Init(ControllerCar player, int line, float speed, bool reverse)
    {
        Player = player;
        Speed = speed;
        isReverse = reverse;
        Touched = false;
        BonusChecked = false;
        Mover = new CarMover(transform, line, true, reverse);
    }

    public void Move()
    {
        Mover.Move(Vector2.zero, Speed);
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the zones under the player's car body count, found by their CarSide names.
        CarSide side;
        if (Player == null || other.transform.parent != Player.CarTransform
            || !System.Enum.TryParse(other.name, out side))
            return;

        if (side == CarSide.BonusChecker)
        {
            if (!Touched && !BonusChecked)
            {
                BonusChecked = true;
                EventManager.Broadcast<Vector3, bool>(GameEvent._Bot_BonusChecked, transform.position, isReverse);
            }
        }
        else if (side <= CarSide.Back && !Touched)
        {
            Touched = true;
            Player.CarTouchWithBot(side);
        }
    }
}
