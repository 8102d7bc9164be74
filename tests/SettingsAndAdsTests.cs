/*
 * Drives the running game through GameTest's scripted Play commands. It checks the settings
 * switches, the consent prompt and interstitial ads by reading PlayerPrefs and the log lines
 * written by the notification, ad and analytics plugins. Restart reloads the game with the saved
 * prefs kept, which is how each test checks that a choice persists.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsAndAdsTests : GameTest
{
    public SettingsAndAdsTests(SurveyService service) : base(service)
    {
    }

    /// <summary>
    /// Counts every notification-scheduling line logged so far. Tests compare counts taken before
    /// and after an action, not absolute numbers.
    /// </summary>
    private int Reminders
    {
        get { return Log.Count(l => l.StartsWith("EtceteraAndroid: notification")); }
    }

    [Fact]
    public void TheSwitchesSetSoundNoticesAndConsentAndTheLanguageIsLogged()
    {
        Start();
        Play("click SettingsButton", "wait 1");
        // The defaults are music on and ad consent off.
        Assert.True(Find("SettingsView/Music").GetComponent<Toggle>().isOn);
        Assert.False(Find("SettingsView/Ads").GetComponent<Toggle>().isOn);

        Play("toggle SettingsView/Music off", "toggle SettingsView/Effects off");
        // The default of 1 passed to GetFloat means a value that was never saved would fail the
        // check. Only a saved 0 passes.
        Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume", 1));
        Assert.Equal(0f, AudioManager.Instance.MusicSpeaker.volume);
        Assert.Equal(0f, PlayerPrefs.GetFloat("FXVolume", 1));
        Assert.Equal(0f, Find("Ambience").GetComponent<AudioSource>().volume);

        // With notifications off, all pending ones are cancelled, and the pause/resume that
        // follows schedules no new reminders.
        Play("toggle SettingsView/Notifications off");
        Assert.Contains("EtceteraAndroid: cancelled all notifications", Log);
        int reminders = Reminders;
        Play("pause", "resume");
        Assert.Equal(reminders, Reminders);

        // Switching ads on stores consent 1. Picking language index 1 logs the second language.
        Play("toggle SettingsView/Ads on", "pick SettingsView/Language 1");
        Assert.Equal(1, PlayerPrefs.GetInt("consent_gdpr", -1));
        Assert.Contains("Language set to: Language 2", Log);

        // After the restart the switches show the saved choices. Turning notifications back on and
        // pausing schedules four reminders.
        Restart();
        Play("click SettingsButton", "wait 1");
        Assert.False(Find("SettingsView/Music").GetComponent<Toggle>().isOn);
        Assert.False(Find("SettingsView/Notifications").GetComponent<Toggle>().isOn);
        Assert.True(Find("SettingsView/Ads").GetComponent<Toggle>().isOn);
        Play("toggle SettingsView/Notifications on", "pause");
        Assert.Equal(reminders + 4, Reminders);
    }

    [Fact]
    public void APlayerWhoPlayedLongEnoughIsAskedOnceAndTheAnswerStartsTheAds()
    {
        // This history (first start two days ago, three starts, 500 s played) does not bring up
        // the prompt. Raising play time to 700 below does.
        PlayerPrefs.SetString("first_app_start", DateTime.Now.AddDays(-2).ToString());
        PlayerPrefs.SetFloat("play_time", 500);
        PlayerPrefs.SetInt("num_app_start", 3);
        Start();
        Play("wait 1");
        Assert.Null(Find("UserConsent"));

        PlayerPrefs.SetFloat("play_time", 700);
        Restart();
        // Until the player answers, ads start with consent False.
        Assert.Contains("Appodeal: initialized ad types 3, consent False", Log);
        Play("wait 1");
        Play("click Ask/Accept");
        Assert.Equal(1, PlayerPrefs.GetInt("consent_gdpr", -1));
        Assert.Contains(Log, l => l.StartsWith("Answers: GDPR Consent {Consent=True"));
        Play("click Gave/Close", "wait 1");
        Assert.Null(Find("UserConsent"));

        Restart();
        // Once accepted, ads start with consent True on the next launch, and the prompt is not
        // shown again.
        Assert.Contains("Appodeal: initialized ad types 3, consent True", Log);
        Play("wait 1");
        Assert.Null(Find("UserConsent"));
    }

    [Fact]
    public void EveryThirdUseOfTheButtonShowsAnInterstitial()
    {
        Start();
        // After these two visits the counter reads 3 with no interstitial yet. The next click
        // shows one, and the counter then restarts at 1.
        Play("click UpgradesButton", "wait 1", "click HomeButton", "wait 1", "click UpgradesButton", "wait 1", "click HomeButton", "wait 1");
        Assert.Equal(3, PlayerPrefs.GetInt("start_times_Upgrades"));
        Assert.DoesNotContain(Log, l => l.Contains("interstitial"));

        Play("click UpgradesButton");
        Assert.Contains("Appodeal: showing interstitial at placement default", Log);
        Play("wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("start_times_Upgrades"));
    }
}
