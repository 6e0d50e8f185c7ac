/*
 * Keeps either the outside or the in-car camera active and jitters the active one's local position
 * while shaking. It learns the player's car from the _PlayerCarController event and tells it which
 * camera is in use. ShakeCamera holds a small steady shake, OneShotShakeCamera starts a larger 0.3
 * second one, and Update restores the saved position once both have ended.
 */
using UnityEngine;

/// <summary>
/// Switches between the outside and the in-car camera and shakes the one in use.
/// </summary>
public class CameraCantroller : MonoBehaviour
{
    public Camera OutsideCamera;
    public Camera InCarCamera;

    const float ShakeSize = 0.03f, OneShotShakeSize = 0.15f, OneShotShakeTime = 0.3f;

    ControllerCar controllerCar;
    bool InCar;
    bool Shaking;
    float OneShotTimer;
    Transform Shaken;
    Vector3 ShakenPosition;

    public Camera ActiveCamera
    {
        get { return InCar ? InCarCamera : OutsideCamera; }
    }

    void OnEnable()
    {
        EventManager.AddListener<ControllerCar>(GameEvent._PlayerCarController, ConnectToActiveCar);
    }

    void OnDisable()
    {
        EventManager.RemoveListener<ControllerCar>(GameEvent._PlayerCarController, ConnectToActiveCar);
    }

    void ConnectToActiveCar(ControllerCar _script)
    {
        controllerCar = _script;
        controllerCar.CameraInCar = InCar;
    }

    public void SwitchCamera()
    {
        // Restores the camera being switched off first; the next shaking Update then saves the
        // newly active camera's position.
        StopShake();
        InCar = !InCar;
        OutsideCamera.gameObject.SetActive(!InCar);
        InCarCamera.gameObject.SetActive(InCar);
        if (controllerCar != null)
            controllerCar.CameraInCar = InCar;
    }

    public void ShakeCamera(bool status)
    {
        Shaking = status;
        if (!status) StopShake();
    }

    public void OneShotShakeCamera()
    {
        OneShotTimer = OneShotShakeTime;
    }

    void Update()
    {
        if (OneShotTimer > 0)
            OneShotTimer -= Time.deltaTime;
        if (!Shaking && OneShotTimer <= 0)
        {
            StopShake();
            return;
        }
        if (Shaken == null)
        {
            // The rest position is saved once per shake, so repeated offsets never build on each
            // other.
            Shaken = ActiveCamera.transform;
            ShakenPosition = Shaken.localPosition;
        }
        // Follows the clock rather than Random, so shaking leaves the traffic's sequence alone.
        float size = OneShotTimer > 0 ? OneShotShakeSize : ShakeSize;
        // During a one-shot shake the offset reaches up to 0.15 in x and y, otherwise up to 0.03;
        // z never moves.
        Shaken.localPosition = ShakenPosition + new Vector3(Mathf.Sin(Time.time * 60f), Mathf.Cos(Time.time * 45f), 0) * size;
    }

    void StopShake()
    {
        if (Shaken == null) return;
        Shaken.localPosition = ShakenPosition;
        Shaken = null;
    }
}
