/*
 * Marks an on-screen pedal as held while a pointer presses it or rests over it. On enable and
 * disable it broadcasts its pedal type, itself and true or false, so listeners can track which
 * pedals are present and poll Touched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class HUD_Pedal : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public PedalType PType;
    public bool Touched = false;

    void Start()
    {

    }

    void OnEnable()
    {
        EventManager.Broadcast(GameEvent._HUD_Pedal, PType, this, true);
    }

    void OnDisable()
    {
        EventManager.Broadcast(GameEvent._HUD_Pedal, PType, this, false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Touched = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Touched = false;
    }

    /// <summary>
    /// Entering counts as a press even without a fresh pointer-down, so a finger sliding onto the
    /// pedal engages it; leaving or lifting releases it.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!Touched)
        {
            Touched = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (Touched)
        {
            Touched = false;
        }
    }
}
