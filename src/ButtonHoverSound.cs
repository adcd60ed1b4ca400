/*
 * Plays the letter hover sound on this object whenever its UI element becomes selected;
 * deselection does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonHoverSound : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public void OnSelect(BaseEventData eventData)
    {
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.LetterHover, gameObject);
    }

    public void OnDeselect(BaseEventData eventData)
    {

    }
}
