/*
 * Holds a road piece's type, connect point and marker object, and shows the marker again each time
 * the pooled piece is enabled.
 */
using UnityEngine;

public class RoadMarker : MonoBehaviour
{

    public RoadType RType;

    public GameObject ChangeRoadMarker;
    public Transform ConnectPoint;

    void OnEnable()
    {
        ChangeRoadMarker.SetActive(true);
    }
}
