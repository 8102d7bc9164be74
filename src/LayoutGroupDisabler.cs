/*
 * Lets a layout group arrange its children once, then turns the group and any ContentSizeFitter
 * off so they stop recalculating. On enable it waits one frame before switching them off.
 * ResetLayout turns the group back on, gives the fitter one end of frame to resize, then switches
 * both off again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutGroup))]
public class LayoutGroupDisabler : MonoBehaviour
{
    List<Transform> objs = new List<Transform>();
    ContentSizeFitter csf;
    LayoutGroup layoutGrp;

    RectTransform rect;
    Vector2 size;
    Vector2 lastSize;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        Canvas.ForceUpdateCanvases();
        size = new Vector2(rect.rect.width, rect.rect.height);

        layoutGrp = GetComponent<LayoutGroup>();
        if (GetComponent<ContentSizeFitter>() != null)
            csf = GetComponent<ContentSizeFitter>();
    }

    void OnEnable()
    {
        foreach (Transform obj in transform)
        {
            if (obj.parent == transform)
                objs.Add(obj);
        }

        StartCoroutine(DisableCoroutine());
    }

    IEnumerator DisableCoroutine()
    {
        // The one-frame delay gives the layout a pass to place the children before it is switched
        // off.
        yield return null;

        if (csf != null)
            csf.enabled = false;

        layoutGrp.enabled = false;
    }

    public void ResetLayout()
    {
        // Coroutines cannot start on an inactive object, so calls made while inactive do nothing.
        if (gameObject.activeInHierarchy)
            StartCoroutine(ResetCoroutine());
    }
    IEnumerator ResetCoroutine()
    {
        layoutGrp.enabled = true;
        yield return new WaitForEndOfFrame();
        if (csf != null)
            csf.enabled = true;
        yield return new WaitForEndOfFrame();
        if (csf != null)
            csf.enabled = false;
        layoutGrp.enabled = false;
    }
}
