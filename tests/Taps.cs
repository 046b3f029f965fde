using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>Buttons bound the way a scene binds them, and taps on them by name.</summary>
internal static class Taps
{
    internal static Button Bind(string name, GameObject parent, UnityAction onClick)
    {
        var button = Scene.Ui<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    internal static void Tap(Component root, string name)
    {
        root.transform.Find(name).GetComponent<Button>().OnPointerClick(null);
    }
}
