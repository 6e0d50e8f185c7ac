/*
 * Shows one random tip each time the object is enabled, looking it up by key, such as "tip3".
 */
using UnityEngine;
using UnityEngine.UI;

public class Tips : MonoBehaviour
{
    public ScriptableLng _Data;
    public Text Tip;

    void OnEnable()
    {
        int TipLine = Random.Range(0, _Data.TipsCount);
        Tip.text = _Data.GetTips("tip" + TipLine);
    }
}
