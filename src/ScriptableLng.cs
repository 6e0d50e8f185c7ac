using UnityEngine;

/// <summary>
/// Texts by key; the tips are keyed "tip0" to "tip" + (TipsCount - 1).
/// </summary>
public class ScriptableLng : ScriptableObject
{
    [System.Serializable]
    public struct LngLine
    {
        public string Key;
        public string Text;
    }

    public LngLine[] Lines;

    public int TipsCount
    {
        get { return Lines.Length; }
    }

    public string GetTips(string key)
    {
        foreach (LngLine line in Lines)
        {
            if (line.Key == key) return line.Text;
        }
        return key;
    }
}
