/*
 * Wraps one pooled AudioSource owned by AudioManager. Each Play method sets clip, volume, pitch
 * and spatial blend, then starts playback and a timer of clip length plus 0.1 seconds. When the
 * timer ends, the speaker stops, moves to the origin and returns itself to the manager's free
 * list. Init must run before the first clip ends, because the return goes through the stored
 * manager.
 */
using System.Collections;
using UnityEngine;

public class Speaker : MonoBehaviour
{
	AudioManager myManager;
	AudioSource mySource;

	void Awake()
	{
		mySource = GetComponent<AudioSource>();
	}

	public void Play3DClip(AudioClip clipIN, float vol)
	{
		mySource.clip = clipIN;
		mySource.volume = vol;
		mySource.pitch = 1f;
		// A blend of 0.96 makes the 3D variants almost fully positional, while the 2D variants use
		// 0.1.
		mySource.spatialBlend = 0.96f;
		mySource.Play();

		//start timer to return this to manager
		float duration = (clipIN.length + 0.1f);
		StartCoroutine(ReturnSpeaker(duration));
	}

	public void Play3DClip(AudioClip clipIN, float vol, float pitchIN)
	{
		mySource.clip = clipIN;
		mySource.volume = vol;
		// With pitchIN = 0.5, the pitch falls anywhere from 0.5 to 1.5.
		mySource.pitch = 1f + UnityEngine.Random.Range(-pitchIN, pitchIN);
		mySource.spatialBlend = 0.96f;
		mySource.Play();

		//start timer to return this to manager
		float duration = (clipIN.length + 0.1f);
		StartCoroutine(ReturnSpeaker(duration));
	}

	public void Play2DClip(AudioClip clipIN, float vol)
	{
		mySource.clip = clipIN;
		mySource.volume = vol;
		mySource.pitch = 1f;
		mySource.spatialBlend = 0.1f;
		mySource.Play();

		//start timer to return this to manager
		float duration = (clipIN.length + 0.1f);
		StartCoroutine(ReturnSpeaker(duration));
	}

	public void Play2DClip(AudioClip clipIN, float vol, float pitchIN)
	{
		mySource.clip = clipIN;
		mySource.volume = vol;
		mySource.pitch = 1f + UnityEngine.Random.Range(-pitchIN, pitchIN);
		mySource.spatialBlend = 0.1f;
		mySource.Play();

		//start timer to return this to manager
		float duration = (clipIN.length + 0.1f);
		StartCoroutine(ReturnSpeaker(duration));
	}

	IEnumerator ReturnSpeaker(float duration)
	{
		yield return new WaitForSeconds(duration);
		ReturnToManager();
	}

	void ReturnToManager()
	{
		mySource.Stop();
		transform.position = Vector3.zero;
		myManager.ReturnSpeaker(this);
	}

	public void Init(AudioManager manIN)
	{
		myManager = manIN;
	}
}
