/*
 * Turns pointer drags on a UI handle into a value between minValue and maxValue. Begin, drag and
 * end events all call UpdateSlider, which moves the handle along its background's local X axis,
 * recomputes CurrentValue and shows or hides a warning. Only the value at drag end is passed to
 * the locomotion configurator, after which the event system's selection is cleared.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class MoveSliderDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public RectTransform sliderBackground;
    public TMP_Text warningText;
    public ContinuoslocomotionConfigurator configurator;

    public float minValue = 2.0f;
    public float maxValue = 5.0f;

    public float slideareaOffsetMultiplier = 0.9f;
    public float warningThreshholdValue = 0.65f;

    private RectTransform handleRect;
    private Vector2 backgroundStart;
    private float backgroundWidth;

    public float CurrentValue { get; private set; }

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
    public void OnDrag(PointerEventData eventData)
    {
        UpdateSlider(eventData);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        UpdateSlider(eventData);
        // Speed is pushed only on release, so intermediate drag positions never reach the
        // configurator.
        configurator.UpdateSpeed(CurrentValue);

        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
    }
    private void UpdateSlider(PointerEventData eventData)
    {
        Debug.Log("UpDating Slider");

        // Get local position in background rect
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            sliderBackground,
            eventData.position,
            eventData.pressEventCamera,
            out Vector2 localPoint
        );

        // Clamp X position to background
        float halfWidth = (sliderBackground.rect.width * 0.5f) * slideareaOffsetMultiplier; 
        // The usable track is shrunk by slideareaOffsetMultiplier: a width of 200 with 0.9 gives a
        // range of ±90, so -90 maps to 0 (minValue 2) and +90 maps to 1 (maxValue 5).
        float clampedX = Mathf.Clamp(localPoint.x, -halfWidth, halfWidth);

        // Set handle position
        Vector3 newPos = new Vector3(
            clampedX,
            handleRect.localPosition.y,
            handleRect.localPosition.z
        );
        // Only X changes, and the handle keeps its own Y and Z.
        handleRect.localPosition = newPos;

        // Normalize (0 to 1)
        float normalized = (clampedX + halfWidth) / (halfWidth * 2f);

        // Convert to usable slider value 
        CurrentValue = Mathf.Lerp(minValue, maxValue, normalized);

        // Warning display
        if (CurrentValue > (warningThreshholdValue * (maxValue - minValue)) + minValue)
        {
            // The threshold is a fraction of the range: with the defaults 2 to 5 and 0.65, the
            // warning appears above 2 + 0.65 × 3 = 3.95.
            warningText.gameObject.SetActive(true);
        }
        else
        {
            warningText.gameObject.SetActive(false);
        }
    }
}
