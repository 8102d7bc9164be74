using UnityEngine.UI;

/// <summary>
/// An on/off switch in the settings; it behaves as a Toggle (isOn, onValueChanged).
/// </summary>
public class Switch : Toggle
{
}
