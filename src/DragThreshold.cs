/*
 * Scales the event system's drag threshold to a physical distance: 0.5 cm on a 326 dpi screen
 * gives (int)(0.5 × 326 / 2.54) = 64 pixels.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThreshold : MonoBehaviour
{
    [SerializeField] EventSystem eventSystem;
    [SerializeField] private float dragThresholdCM = 0.5f;

    private const float inchToCm = 2.54f;

    private void SetDragThreshold()
    {
        if (eventSystem != null)
        {
            eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
        }
    }

    private void Awake()
    {
        SetDragThreshold();
    }
}
