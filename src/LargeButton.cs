/*
 * Stretches a child Text, creating an empty one named "Expansion" if none is assigned, so it fills
 * the button's rect and reaches extraPixels beyond it in total width and height.
 */
using UnityEngine;
using UnityEngine.UI; 

public class LargeButton : MonoBehaviour
{
    public Text expansion;
    public int extraPixels = 75;

    void Start()
    {
        Expand();
    }

    public void Expand()
    {
        if (!expansion)
        {
            GameObject expandGo = new GameObject("Expansion");
            expandGo.transform.SetParent(transform, false);
            expansion = expandGo.AddComponent<Text>();
        }
        expansion.text = string.Empty;
        RectTransform rect = expansion.GetComponent<RectTransform>();
        expansion.transform.localScale = Vector3.one;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        // With both anchors at the corners, sizeDelta is added to the parent's size rather than
        // replacing it.
        rect.sizeDelta = Vector2.one * extraPixels;
    }
}
