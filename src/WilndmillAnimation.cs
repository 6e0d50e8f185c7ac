/*
 * Spins the object about its local Z axis at 20 degrees per second, whatever the frame rate.
 */
using UnityEngine;

public class WilndmillAnimation : MonoBehaviour {

    Transform thisTrans;

    void Start () {
        thisTrans = transform;
    }
	
	
	void Update () {
        thisTrans.Rotate(0, 0, -Time.deltaTime*20, Space.Self);
	}
}
