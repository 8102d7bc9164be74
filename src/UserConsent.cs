/*
 * Opens the consent popup through AnimationManager and records the answer. AskForConsent clears
 * UserAnswered. Either button handler stores 1 or 0 under consent_gdpr, logs the choice, switches
 * to the matching view and sets UserAnswered, which AdManager's consent coroutine waits on.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationElement))]
public class UserConsent : MonoBehaviour {

	public AnimationManager AnimManager;

	public GameObject AskConsentView;
	public GameObject GaveConsentView;
	public GameObject DeclinedConsentView;

	public bool UserAnswered { get; set; }

	void Awake()
	{
		if (AnimManager == null)
		{
			AnimManager = GetComponentInParent<AnimationManager>();
		}
	}

	public void AskForConsent()
	{
		UserAnswered = false;
		AnimManager.OpenElement(GetComponent<AnimationElement>(), true);
	}

	public void OnUserGaveConsent()
	{
		PlayerPrefs.SetInt("consent_gdpr", 1);
		EventTracker.Instance.LogGDPRConsent(true);

		AskConsentView.SetActive(false);
		GaveConsentView.SetActive(true);
		UserAnswered = true;
	}

	public void OnUserDeclinedConsent()
	{
		PlayerPrefs.SetInt("consent_gdpr", 0);
		EventTracker.Instance.LogGDPRConsent(false);

		AskConsentView.SetActive(false);
		DeclinedConsentView.SetActive(true);
		UserAnswered = true;
	}
}
