using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class HUD_TextEffects : MonoBehaviour
{

    public Text labelDecHealth;

    List<Text> Free;

    void Start()
    {
        // The health label starts hidden.
        labelDecHealth.gameObject.SetActive(false);
        Free = new List<Text>();
    }

    public void DecHealth(int val)
    {
    }
}
