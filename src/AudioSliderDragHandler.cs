/*
 * Turns pointer drags on a UI handle into a slider value. All three drag callbacks pass the
 * pointer to UpdateSlider, which converts the screen point into sliderBackground's local space,
 * clamps x to a track shortened by slideareaOffsetMultiplier, moves the handle there and maps the
 * position onto minValue..maxValue. SetHandlePosition places the handle from code using the same
 * track.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AudioSliderDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform sliderBackground;
    /// <summary>
    /// Only maxValue has an initializer, so minValue starts at 0 and the default range is 0 to 1.
    /// </summary>
    public float minValue, maxValue = 1;
    public float CurrentValue { get; private set; }
    /// <summary>
    /// Scales the usable half-width of the track, so 0.9 keeps the handle inside the outer 5% at
    /// each end.
    /// </summary>
    public float slideareaOffsetMultiplier = .9f;

    private RectTransform handleRect;
    private Vector2 backgroundStart;
    private float backgroundWidth;

    private void Awake()
    {
        handleRect = GetComponent<RectTransform>();
        if (sliderBackground != null)
        {
            backgroundStart = sliderBackground.position;
            backgroundWidth = sliderBackground.rect.width;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        UpdateSlider(eventData);
    }
    public void SetHandlePosition(float normalizedValue)
    {
        float halfWidth = (sliderBackground.rect.width * 0.5f) * slideareaOffsetMultiplier;
        // A normalizedValue of 0 puts the handle at the left limit, 0.5 in the centre and 1 at the
        // right limit.
        float xPos = Mathf.Lerp(-halfWidth, halfWidth, normalizedValue);
        handleRect.localPosition = new Vector3(xPos, handleRect.localPosition.y, 0);
        // CurrentValue takes normalizedValue as given, without applying minValue or maxValue.
        CurrentValue = normalizedValue;
    }
    public void OnDrag(PointerEventData eventData)
    {
        UpdateSlider(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        UpdateSlider(eventData);
    }

    private void UpdateSlider(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(sliderBackground, eventData.position, eventData.pressEventCamera, out Vector2 localPoint);

        float halfWidth = (sliderBackground.rect.width * 0.5f) * slideareaOffsetMultiplier ;

        // Example: a 200-wide background with multiplier 0.9 gives halfWidth 90, so a pointer at
        // local x 150 is held at 90.
        float clampedX = Mathf.Clamp(localPoint.x, -halfWidth, halfWidth);
        Vector3 newPosition = new Vector3(clampedX, handleRect.localPosition.y, handleRect.localPosition.z);
        handleRect.localPosition = newPosition;

 
        // Maps the clamped x from -halfWidth..halfWidth onto 0..1. With halfWidth 90 and clampedX
        // 45 this is 135 / 180 = 0.75, and with the default range CurrentValue becomes 0.75.
        float normalizedValue = (clampedX + halfWidth) / (halfWidth * 2f);
        CurrentValue = Mathf.Lerp(minValue, maxValue, normalizedValue); 
    }

}
