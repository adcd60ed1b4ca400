/*
 * Slides a RectTransform between two anchored positions. Pointer enter slides it to onPosition and
 * plays a hover sound. Pointer exit slides it back unless SetOnState has latched it on.
 * SlideToPosition cancels any slide in progress before starting a new one, so only one coroutine
 * moves the transform at a time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HoverSlideButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public RectTransform buttonTransform;
    public Vector2 offPosition = Vector2.zero;
    public Vector2 onPosition = new Vector2(30, 0);
    public float slideDuration = 0.2f;

    private Coroutine slideCoroutine;
    private bool isOn = false;

    void Reset()
    {
        // Reset runs in the editor when the component is added or reset, and fills in this
        // object's RectTransform.
        buttonTransform = GetComponent<RectTransform>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SlideToPosition(onPosition);
        AudioManager.Instance.PlayAttachedInstance(FMODEvents.Instance.Hover, gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isOn)
        {
            SlideToPosition(offPosition);
        }
    }

    public void SetOnState(bool on)
    {
        isOn = on;
        SlideToPosition(on ? onPosition : offPosition);
    }

    private void SlideToPosition(Vector2 target)
    {
        if (slideCoroutine != null)
            StopCoroutine(slideCoroutine);

        slideCoroutine = StartCoroutine(SmoothSlide(target));
    }

    private System.Collections.IEnumerator SmoothSlide(Vector2 target)
    {
        // Starts from the current position, so an interrupted slide picks up where it left off,
        // but still takes the full slideDuration.
        Vector2 startPos = buttonTransform.anchoredPosition;
        float timeElapsed = 0f;

        while (timeElapsed < slideDuration)
        {
            // The interpolation is linear. With duration 0.2, a frame at 0.1 s places the button
            // halfway.
            buttonTransform.anchoredPosition = Vector2.Lerp(startPos, target, timeElapsed / slideDuration);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        // Snaps to the exact target, because the last loop frame stops short of it; a
        // slideDuration of 0 skips the loop and snaps at once.
        buttonTransform.anchoredPosition = target;
    }
}
