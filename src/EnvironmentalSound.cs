/*
 * Keeps an ambient AudioSource's volume in step with AudioManager by registering while enabled and
 * unregistering when disabled; AudioManager then calls SetVolume with master times effect volume.
 */
using UnityEngine;

public class EnvironmentalSound : MonoBehaviour
{
	AudioManager myManager;
	AudioSource mySource;

	void Awake()
	{
		mySource = GetComponent<AudioSource>();
	}

	void OnEnable()
	{
		AudioManager.Instance.RegisterEnvironmentalSpeaker(this);
	}
	void OnDisable()
	{
		AudioManager.Instance.UnRegisterEnvironmentalSpeaker(this);
	}

	public void SetVolume(float f)
	{
		mySource.volume = f;
	}
}
