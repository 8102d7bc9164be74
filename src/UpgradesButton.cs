using UnityEngine;

/// <summary>
/// Marks the button that opens the upgrades view; MainLoop holds it but calls nothing on it.
/// </summary>
public class UpgradesButton : MonoBehaviour
{
}
