/*
 * Builds an endless road from a fixed pool of pieces tagged "free" or "busy". Each GeneretaRoad
 * call picks a free piece, places it at the connect point of the current piece, and tags it busy.
 * Start lays two pieces 0.1 s apart. After that, each _CreateNextRoadPart event frees the piece
 * from the previous event and lays one more, so a passed piece is recycled one event later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class RoadGenerator : MonoBehaviour
{


    public Transform[] RoadLine;
    public Transform[] RoadUp;
    public Transform[] RoadDown;

    public Transform CurrentRoad;

    /// <summary>
    /// Set only for the first piece, which is always RoadLine[1].
    /// </summary>
    bool StartRoadParts;

    int CurrentIDRoad;

    public bool RandomRoad = true;

    /// <summary>
    /// True while the second starting piece is chosen, which is drawn from RoadLine[1] to
    /// RoadLine[6] only.
    /// </summary>
    bool StartedParts;

    void Start()
    {

        StartCoroutine("GenereteStartRoad");
    }

    IEnumerator GenereteStartRoad()
    {
        StartRoadParts = true;
        StartedParts = true;
        GeneretaRoad();
        yield return new WaitForSeconds(0.1f);
        GeneretaRoad();
        StartedParts = false;
    }

    void OnEnable()
    {
        EventManager.AddListener<GameObject>(GameEvent._CreateNextRoadPart, GenerateNextPart);
    }

    void OnDisable()
    {
        EventManager.RemoveListener<GameObject>(GameEvent._CreateNextRoadPart, GenerateNextPart);
    }

    void GenerateNextPart(GameObject lastObj)
    {
        if (previosPart != null)
        {
            previosPart.SetActive(false);
            previosPart.tag = "free";
        }

        previosPart = lastObj;

        GeneretaRoad();
    }

    GameObject previosPart;

    void GeneretaRoad()
    {
        // Read before CurrentRoad is replaced: the new piece is attached at the previous piece's
        // connect point, and its type limits what may follow.
        RoadMarker roadMarker = CurrentRoad.GetComponent<RoadMarker>();
        if (StartRoadParts)
        {
            CurrentRoad = RoadLine[1];
            StartRoadParts = false;
            CurrentIDRoad = 1;
        }
        else if (RandomRoad)
        {
            if (StartedParts)
            {
                // These loops draw until they hit a free piece, so the array drawn from needs at
                // least one free piece or the call never returns.
                do
                {
                    CurrentRoad = RoadLine[Random.Range(1, 7)];
                } while (CurrentRoad.tag != "free");
            }
            else
            {
                // After an up piece only a down piece can follow, so the road comes back to the
                // same level; an up piece is placed only while a down piece is free to follow it.
                if (roadMarker.RType != RoadType._Up)
                {
                    do
                    {
                        // A straight piece is taken half the time, and always when no down piece
                        // is free, so an up piece never appears without a free down piece to
                        // follow it.
                        if (Random.value > 0.5f || !System.Array.Exists(RoadDown, road => road.tag == "free"))
                        {
                            CurrentRoad = RoadLine[Random.Range(0, RoadLine.Length)];
                        }
                        else
                        {
                            CurrentRoad = RoadUp[Random.Range(0, RoadUp.Length)];
                        }
                    } while (CurrentRoad.tag != "free");
                }
                else
                {
                    do
                    {
                        CurrentRoad = RoadDown[Random.Range(0, RoadDown.Length)];
                    } while (CurrentRoad.tag != "free");
                }
            }
        }
        else
        {
            // Without random roads, pieces follow RoadLine in order, wrapping from the last index
            // back to 0.
            CurrentIDRoad = CurrentIDRoad + 1;
            if (CurrentIDRoad == RoadLine.Length) CurrentIDRoad = 0;
            CurrentRoad = RoadLine[CurrentIDRoad];
        }

        roadMarker.ChangeRoadMarker.SetActive(true);
        CurrentRoad.gameObject.SetActive(true);

        CurrentRoad.position = roadMarker.ConnectPoint.position;
        CurrentRoad.rotation = roadMarker.ConnectPoint.rotation;
        CurrentRoad.tag = "busy";
    }

}
