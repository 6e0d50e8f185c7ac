using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Gamepad presence and the UI focus that a gamepad navigates from.
/// </summary>
public static class ESystem
{
    public static bool isJoyConnectted
    {
        get
        {
            foreach (string joyName in Input.GetJoystickNames())
            {
                if (!string.IsNullOrEmpty(joyName)) return true;
            }
            return false;
        }
    }

    public static void SetFocus(GameObject obj)
    {
        if (EventSystem.current != null)
            EventSystem.current.SetSelectedGameObject(obj);
    }
}
