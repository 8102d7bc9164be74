/*
 * Plays the assigned click sound through AudioManager with a random pitch within ±0.5, and skips
 * it when either the manager or the clip is missing.
 */
using UnityEngine;

public class ButtonClick : MonoBehaviour
{
	[SerializeField]
	AudioClip buttonSound;

	public void PlayButtonSound()
	{
		if (AudioManager.Instance != null && buttonSound != null)
		{
			AudioManager.Instance.PlayClip(buttonSound, 0.5f);
		}
	}
}
