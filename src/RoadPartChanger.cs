using UnityEngine;

/// <summary>
/// On the car's RoadPartChanger zone: entering a road piece's change marker asks for the next
/// piece.
/// </summary>
public class RoadPartChanger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        RoadMarker marker = other.GetComponentInParent<RoadMarker>();
        if (marker == null || marker.ChangeRoadMarker != other.gameObject)
            return;
        marker.ChangeRoadMarker.SetActive(false);
        EventManager.Broadcast<GameObject>(GameEvent._CreateNextRoadPart, marker.gameObject);
    }
}
