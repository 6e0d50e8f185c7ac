/*
 * Shows floating "-N" damage labels, reusing finished ones from a pool. The hidden template label
 * gives the start position and is cloned under the same parent when the pool is empty. A label
 * returns to the pool when its grow tween ends.
 */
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
        labelDecHealth.gameObject.SetActive(false);
        Free = new List<Text>();
    }

    public void DecHealth(int val)
    {
        Text label;
        if (Free.Count > 0)
        {
            // Labels are taken from the end of the list so removal does not shift the other
            // entries.
            label = Free[Free.Count - 1];
            Free.RemoveAt(Free.Count - 1);
        }
        else
        {
            label = Instantiate<Text>(labelDecHealth, labelDecHealth.transform.parent);
        }
        // With val 25 the label reads "-25", starts at half size and grows to 1.2 over half a
        // second.
        label.text = "-" + val;
        label.transform.position = labelDecHealth.transform.position;
        label.transform.localScale = new Vector3(.5f, .5f, .5f);
        label.gameObject.SetActive(true);
        label.transform.DOScale(1.2f, .5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            label.gameObject.SetActive(false);
            Free.Add(label);
        });
    }
}
