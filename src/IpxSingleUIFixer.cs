/*
 * Shifts a RectTransform by configured offsets when NativeFunctions.IsIphoneX() is true, and lets
 * the offsets be previewed in the editor. Awake records the original anchored position and edge
 * offsets. Start adds the position offsets, the rect offsets or both to those recorded values.
 * OnValidate applies the same shift while isFixing is on, and restores the recorded values when it
 * is off.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class IpxSingleUIFixer : MonoBehaviour
{
    public bool isIpx;
    public bool isFixing;
    public bool isFixPos;
    public bool isFixRect;
    public float posXOffset;
    public float posYOffset;
    public float leftOffset;
    public float rightOffset;
    public float bottomOffset;
    public float topOffset;
    public RectTransform rectTransform;
    public Vector3 position;
    public Vector2 offsetMin;
    public Vector2 offsetMax;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        position = rectTransform.anchoredPosition3D;
        offsetMin = rectTransform.offsetMin;
        offsetMax = rectTransform.offsetMax;
    }

    private void Start()
    {
        isIpx = NativeFunctions.IsIphoneX();

        // The runtime shift happens only when isFixing is off. For example, a recorded offsetMin
        // of (0,0) with leftOffset 20 and bottomOffset 30 becomes (20,30).
        if (isIpx && !isFixing)
        {
            if (isFixPos)
            {
                rectTransform.anchoredPosition3D = position + new Vector3(posXOffset, posYOffset, 0);
            }

            if (isFixRect)
            {
                rectTransform.offsetMin = offsetMin + new Vector2(leftOffset, bottomOffset);
                // offsetMax takes rightOffset and topOffset, so a positive rightOffset moves the
                // right edge to the right.
                rectTransform.offsetMax = offsetMax + new Vector2(rightOffset, topOffset);
            }
        }
    }

    private void Update()
    {
    }

    private void OnValidate()
    {
        if (isFixing)
        {
            if (rectTransform)
            {
                if (isFixPos)
                {
                    rectTransform.anchoredPosition3D = position + new Vector3(posXOffset, posYOffset, 0);
                }

                if (isFixRect)
                {
                    rectTransform.offsetMin = offsetMin + new Vector2(leftOffset, bottomOffset);
                    rectTransform.offsetMax = offsetMax + new Vector2(rightOffset, topOffset);
                }
            }
            else
            {
                // If no RectTransform is stored yet, this pass only records the baseline; the
                // offsets apply on the next validation.
                rectTransform = GetComponent<RectTransform>();
                position = rectTransform.anchoredPosition3D;
                offsetMin = rectTransform.offsetMin;
                offsetMax = rectTransform.offsetMax;
            }
        }
        else
        {
            // Turning isFixing off puts back the values recorded earlier.
            if (isFixPos)
            {
                rectTransform.anchoredPosition3D = position;
            }

            if (isFixRect)
            {
                rectTransform.offsetMin = offsetMin;
                rectTransform.offsetMax = offsetMax;
            }
        }
    }
}
