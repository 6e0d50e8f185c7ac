/*
 * Opens the shop through a static hook that some other object assigns.
 */
using UnityEngine;
using UnityEngine.Events;

public class OpenShop
{

    public static UnityAction<UnityAction<bool>> OpenWindow;

    public void ShowWindow(UnityAction<bool> callback)
    {
        // Does nothing when no handler is assigned; the bool callback goes to the handler as
        // given.
        if (OpenWindow != null) OpenWindow(callback);
    }
}
