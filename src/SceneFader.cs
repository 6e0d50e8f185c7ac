/*
 * Listens for _HUD_Fade while enabled and tweens the CanvasGroup chosen by the static
 * ScreenToFade, which callers set before broadcasting. A screen is shown before it fades in and is
 * hidden only after it has faded to zero; the optional callback then runs.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// Fades the loading screen chosen by ScreenToFade (0 the hangar's, 1 the race's) on _HUD_Fade.
/// </summary>
public class SceneFader : MonoBehaviour
{
    public CanvasGroup[] Screens;
    public static int ScreenToFade;

    void OnEnable()
    {
        EventManager.AddListener<int, float, UnityAction>(GameEvent._HUD_Fade, Fade);
    }

    void OnDisable()
    {
        EventManager.RemoveListener<int, float, UnityAction>(GameEvent._HUD_Fade, Fade);
    }

    void Fade(int alpha, float time, UnityAction done)
    {
        CanvasGroup screen = Screens[ScreenToFade];
        // The screen is activated first so that a fade-in is visible from its start.
        if (alpha > 0)
            screen.gameObject.SetActive(true);
        screen.DOFade(alpha, time).OnComplete(() =>
        {
            // Because alpha is an int, only a fade to exactly 0 hides the screen.
            if (alpha == 0) screen.gameObject.SetActive(false);
            if (done != null) done();
        });
    }
}
