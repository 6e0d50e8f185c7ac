/*
 * Logs which named road-edge trigger the car has entered.
 */
using UnityEngine;

public class CarRoadChecker : MonoBehaviour {


	void OnTriggerEnter(Collider other) {
		if(other.name=="RoadLeft")
		{
			print("LEFT");
		}

		if(other.name=="RoadRight")
		{
			print("RIGHT");
		}
		
	}

}
