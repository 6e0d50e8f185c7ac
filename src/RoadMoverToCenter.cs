/*
 * After 10 s, while the car is active, moves the whole hierarchy this object belongs to by minus
 * this object's position each frame, which puts this object back at the world origin.
 */
using UnityEngine;

public class RoadMoverToCenter : MonoBehaviour
{
    Transform thisTrans;
    Transform Road;

    bool isActive;

    ControllerCar car;

    void Start()
    {
        Invoke("Check", 10f);
        thisTrans = transform;
        Road = thisTrans.root;
    }

    public void CarControll(ControllerCar _car)
    {
        car = _car;
    }

    void Check()
    {
        isActive = true;
    }

    void Update()
    {
        // car must be set through CarControll before the 10 s delay ends; otherwise this line
        // reads a null car.
        if (isActive && car.isActive)
        {
            Vector3 _P = thisTrans.position;
            thisTrans.root.position -= _P;
        }
    }
}
