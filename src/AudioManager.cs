/*
 * A persistent singleton that plays music and sound effects at stored volume levels. One-shot
 * effects use a pool of Speaker objects: PlayClip takes the first free speaker out of the list,
 * and each Speaker hands itself back through ReturnSpeaker when its clip ends. Environmental
 * sounds register themselves so that volume changes reach them. The Change methods save all three
 * volumes to PlayerPrefs, and Awake reads them back.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	static AudioManager _instance;
	public static AudioManager Instance { get { return _instance; } }

	/// <summary>
	/// Holds only free speakers: a speaker is removed while its clip plays and added back by
	/// ReturnSpeaker.
	/// </summary>
	List<Speaker> speakers = new List<Speaker>();
	List<EnvironmentalSound> enviroSpeaker = new List<EnvironmentalSound>();

	[SerializeField]
	AudioClip musicClip;

	public AudioSource MusicSpeaker;

	public float musicVolume = 1;
	public float fxVolume = 1;
	public float masterVolume = 1;

	Speaker tmpSpeaker;
	GameObject speakerPrefab;

	void Awake()
	{
		//if another manager exists, destroy this one, otherwise store the reference and keep it across scenes
		if (_instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(this);
			// Volumes are loaded in Awake, before Start, so the first PlayMusic call already uses
			// the stored level.
			LoadVolumes();
		}
	}

	void Start()
	{
		PoolSpeakers();
		PlayMusic(musicClip);
	}

	public void PlayClip(AudioClip clip)
	{
		// With fewer than two free speakers the pool grows by 30, so 1 free speaker becomes 31.
		if (speakers.Count < 2)
		{
			PoolSpeakers();
		}
		if (speakers.Count > 0)
		{
			tmpSpeaker = speakers[0];
			speakers.Remove(tmpSpeaker);
			// Effect volume is master times effect volume, for example 0.5 * 0.8 = 0.4.
			tmpSpeaker.Play2DClip(clip, (masterVolume * fxVolume));
		}
	}

	/// <summary>
	/// pitchIN is the largest random pitch deviation; Speaker picks a pitch between 1 - pitchIN and
	/// 1 + pitchIN.
	/// </summary>
	public void PlayClip(AudioClip clip, float pitchIN)
	{
		if (speakers.Count < 2)
		{
			PoolSpeakers();
		}
		if (speakers.Count > 0)
		{
			tmpSpeaker = speakers[0];
			speakers.Remove(tmpSpeaker);
			tmpSpeaker.Play2DClip(clip, (masterVolume * fxVolume), pitchIN);
		}
	}

	public void PlayMusic(AudioClip clip)
	{
		MusicSpeaker.clip = clip;
		MusicSpeaker.Play();
		MusicSpeaker.volume = masterVolume * musicVolume;
	}

	//speaker
	public void ReturnSpeaker(Speaker s)
	{
		// The Contains check keeps a speaker from being listed twice, which would otherwise let
		// two clips claim the same source.
		if (!speakers.Contains(s))
		{
			speakers.Add(s);
		}
	}

	void PoolSpeakers()
	{
		//create a speaker
		speakerPrefab = new GameObject();
		speakerPrefab.name = "speaker";
		speakerPrefab.AddComponent<Speaker>();
		AudioSource source = speakerPrefab.AddComponent<AudioSource>();
		source.spatialBlend = 0f;
		speakerPrefab.transform.parent = this.gameObject.transform;
		//make 30 of them, and whenever sounds are played, select speakers from this list
		for (int i = 0; i < 30; i++)
		{
			tmpSpeaker = GameObject.Instantiate(speakerPrefab, Vector3.zero, Quaternion.identity).GetComponent<Speaker>();
			tmpSpeaker.gameObject.transform.parent = this.transform;
			tmpSpeaker.Init(this);
			speakers.Add(tmpSpeaker);
		}
		Destroy(speakerPrefab);
	}

	//environmental sound
	public void RegisterEnvironmentalSpeaker(EnvironmentalSound enIN)
	{
		if (!enviroSpeaker.Contains(enIN))
		{
			enviroSpeaker.Add(enIN);
		}
		// The current effect volume is applied on every registration, even when the sound was
		// already in the list.
		enIN.SetVolume(masterVolume * fxVolume);
	}

	public void UnRegisterEnvironmentalSpeaker(EnvironmentalSound enIN)
	{
		if (enviroSpeaker.Contains(enIN))
		{
			enviroSpeaker.Remove(enIN);
		}
	}

	public void ChangeMasterVolume(float f)
	{
		masterVolume = f;
		UpdateSpeakerVolume();
		SaveVolumes();
	}
	public void ChangeMusicVolume(float f)
	{
		musicVolume = f;
		UpdateSpeakerVolume();
		SaveVolumes();
	}
	public void ChangeEffectVolume(float f)
	{
		fxVolume = f;
		UpdateSpeakerVolume();
		SaveVolumes();
	}

	void UpdateSpeakerVolume()
	{
		for (int i = 0; i < enviroSpeaker.Count; i++)
		{
			if (enviroSpeaker[i] != null)
			{
				enviroSpeaker[i].SetVolume(masterVolume * fxVolume);
			}
		}
		// Music uses master times music volume, separate from the effect product used above.
		MusicSpeaker.volume = masterVolume * musicVolume;
	}

	void Update()
	{
		//test inputs for audio level
		if (Input.GetKeyDown(KeyCode.KeypadPlus))
		{
			// The keypad plus and minus keys step master volume by 0.1 within 0 to 1, but unlike
			// the Change methods they do not save it.
			masterVolume += 0.1f;
			masterVolume = Mathf.Clamp(masterVolume, 0.0f, 1.0f);
			UpdateSpeakerVolume();
		}
		if (Input.GetKeyDown(KeyCode.KeypadMinus))
		{
			masterVolume -= 0.1f;
			masterVolume = Mathf.Clamp(masterVolume, 0.0f, 1.0f);
			UpdateSpeakerVolume();
		}
	}

	private void SaveVolumes()
	{
		PlayerPrefs.SetFloat("MasterVolume", masterVolume);
		PlayerPrefs.SetFloat("MusicVolume", musicVolume);
		PlayerPrefs.SetFloat("FXVolume", fxVolume);
		PlayerPrefs.Save();
	}

	private void LoadVolumes()
	{
		// Missing keys default to full volume, 1.
		masterVolume = PlayerPrefs.GetFloat("MasterVolume", 1);
		musicVolume = PlayerPrefs.GetFloat("MusicVolume", 1);
		fxVolume = PlayerPrefs.GetFloat("FXVolume", 1);
	}

}
