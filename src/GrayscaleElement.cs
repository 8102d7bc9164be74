/*
 * Switches every Image and Text found under this object to a grayscale material and back again,
 * skipping images whose object has a Mask. ApplyGrayscale fetches the children again on each call,
 * while UnApplyGrayscale reuses the arrays from the last fetch, so children added after the last
 * Apply keep their material. IsGray records which of the two was called last.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrayscaleElement : MonoBehaviour
{
    public Material GrayscaleMaterial;
    Image[] imgs;
    Text[] txts;

    public bool IsGray = false;
    void Awake ()
    {
        imgs = GetComponentsInChildren<Image>();
        txts = GetComponentsInChildren<Text>();
    }

    void getImgsAndTxts()
    {
        imgs = GetComponentsInChildren<Image>();
        txts = GetComponentsInChildren<Text>();
    }

    public void ApplyGrayscale()
    {
        getImgsAndTxts();

        if (txts == null)
            return;

        if (imgs == null)
            return;

        IsGray = true;

        foreach (var txt in txts)
        {
            txt.material = GrayscaleMaterial;
        }

        foreach (var img in imgs)
        {
            if (img.gameObject.GetComponent<Mask>() != null)
                continue;
            img.material = GrayscaleMaterial;
        }
    }

    public void UnApplyGrayscale()
    {
        if (txts == null)
            return;

        if (imgs == null)
            return;


        IsGray = false;

        foreach(var txt in txts)
        {
            // Setting null returns the graphic to its default material, not to whatever material
            // it had before Apply.
            txt.material = null;
        }

        foreach (var img in imgs)
        {
            if (img.gameObject.GetComponent<Mask>() != null)
                continue;
            img.material = null;
        }
    }
}
