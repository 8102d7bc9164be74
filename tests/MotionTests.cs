/*
 * Steps the player loop frame by frame to catch animations midway, then checks where panels,
 * popups, pulses and grey states settle. Element also searches inactive objects, because a closed
 * panel is not found by path. Frames records one value per frame, so a test can show that some
 * frame fell between the start and end values. The canvas's AnimationManager is driven both by
 * clicks and by direct OpenElement calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MotionTests : GameTest
{
    public MotionTests(SurveyService service) : base(service)
    {
    }

    private static AnimationElement Element(string name)
    {
        return Find("Canvas").GetComponentsInChildren<AnimationElement>(true).Single(e => e.name == name);
    }

    // Runs frames and gathers a value from each.
    private static List<float> Frames(int count, System.Func<float> read)
    {
        var seen = new List<float>();
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.Frame();
            seen.Add(read());
        }
        return seen;
    }

    [Fact]
    public void PanelsOpenOneAtATimeWithPopupsOverThemAndRequestsQueuedWhileBusy()
    {
        Start();
        var anim = Find("Canvas").GetComponent<AnimationManager>();
        AnimationElement main = Element("MainView"), managers = Element("ManagersView"), settings = Element("SettingsView"), prestige = Element("PrestigePopup");
        Assert.Null(Find("ManagersView"));

        Play("click ManagersButton");
        // While the managers panel opens, the main view fades through alpha values between 0 and
        // 1, and the managers panel slides in from x = -1080 to 0.
        var fades = Frames(10, () => main.GetComponent<CanvasGroup>().alpha);
        Assert.Contains(fades, a => a > 0 && a < 1);
        var slides = Frames(10, () => managers.transform.localPosition.x);
        Assert.Contains(slides, x => x > -1080 && x < 0);
        Play("wait 0.5");
        // Once the animation settles, the main view is deactivated and the managers panel is the
        // active element.
        Assert.False(main.gameObject.activeSelf);
        Assert.Equal(0f, managers.transform.localPosition.x);
        Assert.Same(managers, anim.activeElement);

        // A second tap while the popup opens leaves it open.
        Play("click PrestigeButton", "click PrestigeButton");
        // The popup grows in scale from 0 to 1 over the panel, and the panel stays active
        // underneath it.
        var scales = Frames(10, () => prestige.transform.localScale.x);
        Assert.Contains(scales, s => s > 0 && s < 1);
        Play("wait 0.5");
        Assert.True(managers.gameObject.activeSelf && prestige.gameObject.activeSelf);
        Assert.True(anim.PupupIsShowing);
        Play("click PrestigePopup/Close", "wait 0.5");
        Assert.False(prestige.gameObject.activeSelf);
        Assert.False(anim.PupupIsShowing);

        // Asking for the main view 0.2 s into the settings animation still leaves settings as the
        // active element a second later.
        anim.OpenElement(settings);
        Play("wait 0.2");
        anim.OpenElement(main);
        Play("wait 1");
        Assert.Same(settings, anim.activeElement);
        anim.OpenElement(managers);
        Play("wait 0.2");
        // With true passed, prestige opens while managers stays the active element, and the
        // settings panel it replaced ends up deactivated.
        anim.OpenElement(prestige, true);
        Play("wait 1");
        Assert.Same(managers, anim.activeElement);
        Assert.False(settings.gameObject.activeSelf);
        Assert.True(prestige.gameObject.activeSelf);
        Play("click PrestigePopup/Close", "wait 0.5");

        // A toast shows the icon for its feed item and is gone within 3 s.
        AnimationManager.TriggerToast(BonusFeedItem.FACEBOOK, "Title", "Body");
        Play("wait 0.5");
        Assert.Equal("FacebookIcon", Find("Toast/Icon").GetComponent<Image>().sprite.name);
        Play("wait 2.5");
        Assert.Null(Find("Toast"));
    }

    [Fact]
    public void ButtonsAndTheTotalPulseAndLayoutAndGreyFollowTheGame()
    {
        Seed(10);
        Start();
        // A tapped button pulses above scale 1 within a few frames and is back at 1 half a second
        // later.
        Play("click HomeButton");
        Assert.Contains(Frames(5, () => Find("HomeButton").transform.localScale.x), s => s > 1);
        Play("wait 0.5");
        Assert.Equal(1f, Find("HomeButton").transform.localScale.x, 0.001f);

        // The G key makes the total pulse in the same way.
        Play("key G");
        Assert.Contains(Frames(3, () => Find("MainView/Total").transform.localScale.x), s => s > 1);
        Play("wait 0.5");
        Assert.Equal(1f, Find("MainView/Total").transform.localScale.x, 0.001f);

        Assert.Equal(75f, Find("ExpandMultiplier/Expansion").GetComponent<RectTransform>().sizeDelta.x);

        // A locked network is greyed by a Grayscale material on its text, while an unlocked one
        // has no material.
        Assert.True(Find("Network1").GetComponent<GrayscaleElement>().IsGray);
        Assert.Equal("Grayscale", Find("Network1/Income").GetComponent<Text>().material.name);
        Assert.Null(Find("Network0/Income").GetComponent<Text>().material);

        Play("click UpgradesButton", "wait 1");
        // Once the list is built, its layout group and size fitter are switched off.
        Assert.False(Find("UpgradesView/List").GetComponent<VerticalLayoutGroup>().enabled);
        Assert.False(Find("UpgradesView/List").GetComponent<ContentSizeFitter>().enabled);
    }
}
