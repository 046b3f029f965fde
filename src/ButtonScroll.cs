/*
 * A button that ignores plain clicks and releases and fires its click only when the pointer leaves
 * it while not dragging.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ButtonScroll : Button
{
    /// <summary>
    /// Empty, so a tap alone never raises onClick.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (interactable)
        {
            base.OnPointerExit(eventData);
            if (!eventData.dragging)
            {
                // Leaving without a drag counts as the click; leaving during a drag, such as
                // scrolling a list, does not.
                base.OnPointerClick(eventData);
            }
        }
    }
}
