/*
 * Swaps a UI Image between two sprites. Activate and Deactivate set ActiveState and the sprite
 * together. Select and deselect change only the sprite, and selecting also plays a hover sound, so
 * deselecting shows the inactive sprite even while ActiveState is true.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FloorButtonVisualizer : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public Sprite InactiveSprite;
    public Sprite ActiveSprite;
    public bool ActiveState;
    private Image buttonImage;

    void Start()
    {
        // buttonImage is set in Start, so Activate, Deactivate and the select handlers expect
        // Start to have run first.
        buttonImage = gameObject.GetComponent<Image>();
    }

    public void Activate()
    {
        ActiveState = true;
        buttonImage.sprite = ActiveSprite;
    }

    public void Deactivate()
    {
        ActiveState = false;
        buttonImage.sprite = InactiveSprite;
    }

    public void OnSelect(BaseEventData eventData)
    {
        buttonImage.sprite = ActiveSprite;
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.Hover, gameObject);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        buttonImage.sprite = InactiveSprite;
    }

}
