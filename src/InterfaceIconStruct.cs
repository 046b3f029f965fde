using UnityEngine;

/// <summary>
/// One icon with its two texts, shown for any of its IDs.
/// </summary>
[System.Serializable]
public struct InterfaceIconStruct
{
    public string[] ID;
    public Sprite iconImage;
    public string text1;
    public string text2;
}
