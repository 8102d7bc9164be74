/*
 * Binds the settings screen's switches to stored preferences: sound through AudioManager, push
 * reminders through LocalPushWrapper, and the ads consent flag in PlayerPrefs. Start subscribes
 * the listeners and then sets the music, effects and notification switches from current values.
 * The language dropdown only logs the chosen index.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour {
	public Switch EffectsToggle;
    public Switch MusicToggle;
    public Switch NotificationsToggle;
	public Switch AdsToggle;

    public Dropdown LanguageDropdown;

	public GameObject DebugTools;

    void Awake()
    {
		DebugTools.SetActive (false);
    }

    void Start()
    {
		// Mark default as off
        int consent = PlayerPrefs.GetInt ("consent_gdpr", 0);
		// Consent is stored as 1 or 0, and with no stored value the switch shows off. It is set
		// before its listener is added.
		AdsToggle.isOn = consent == 1;

        EffectsToggle.onValueChanged.AddListener(EffectsVolumeToggle);
        MusicToggle.onValueChanged.AddListener (MusicVolumeToggle);
        NotificationsToggle.onValueChanged.AddListener (NotificationsActiveToggle);
		AdsToggle.onValueChanged.AddListener (AdsActiveToggle);

        LanguageDropdown.onValueChanged.AddListener (SetLanguage);

		// get current values
		MusicToggle.isOn = AudioManager.Instance.musicVolume == 0.0f ? false : true;
		// Any nonzero volume shows as on, while switching on sets full volume 1.0 rather than
		// restoring an earlier level.
		EffectsToggle.isOn = AudioManager.Instance.fxVolume == 0.0f ? false : true;
        NotificationsToggle.isOn = LocalPushWrapper.IsAllowed();
    }

    void Update() { }

	public void EffectsVolumeToggle(bool on)
	{
		if (on)
        {
			AudioManager.Instance.ChangeEffectVolume (1.0f);
        }
		else if (!on)
        {
			AudioManager.Instance.ChangeEffectVolume (0.0f);
        }
	}

	public void MusicVolumeToggle(bool on)
	{		
		if (on)
        {
			AudioManager.Instance.ChangeMusicVolume (1.0f);
        }
		else if (!on)
        {
			AudioManager.Instance.ChangeMusicVolume (0.0f);
        }
	}

    public void NotificationsActiveToggle(bool on)
    {
        LocalPushWrapper.Toggle (on);
    }

   	public void AdsActiveToggle(bool on)
    { 
		Debug.Log ("Ads Active: " + on);
   		PlayerPrefs.SetInt("consent_gdpr", on ? 1 : 0);
    }

    public void SetLanguage(int index)
    {
        // Index 0 is logged as "Language 1".
        Debug.Log ("Language set to: " + "Language " + (index + 1));
    }
}
