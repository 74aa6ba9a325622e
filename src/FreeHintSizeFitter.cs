/*
 * Sizes this UI rect once at start to childCount times height: for example, 4 children at 30 give
 * 120.
 */
using UnityEngine;

public class FreeHintSizeFitter : MonoBehaviour
{
    [SerializeField]
    private float height = 30.0f;

    void Start()
    {
        var count = transform.childCount;
        var rect = GetComponent<RectTransform>();
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, count * height);
    }
}
