using UnityEngine;

public class LayoutItem : MonoBehaviour
{
    private LayoutGroupDisabler layoutGroupDisabler;
    // Start is called before the first frame update
    void Start()
    {
        // Looks for a LayoutGroupDisabler on this object or any parent; without one the field
        // stays null, so neither Start nor OnDestroy resets anything.
        if (GetComponentInParent<LayoutGroupDisabler>() != null)
        {
            layoutGroupDisabler = GetComponentInParent<LayoutGroupDisabler>();
        }
        else
        {
            return;
        }

        layoutGroupDisabler.ResetLayout();
    }

    private void OnDestroy()
    {
        if (layoutGroupDisabler != null)
        {
            // Resets again when this item is destroyed, matching the reset done in Start.
            layoutGroupDisabler.ResetLayout();
        }
    }
}
