/*
 * Runs the tutorial prompts in the live game. Each prompt is found by its name, Tutorial0 to
 * Tutorial9, and each shown prompt logs an "Answers: Tutorial_..." event. HasSeenTutorial flags
 * saved with ES2 keep finished prompts from returning, which is why the second test presets them
 * to skip ahead.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
    public TutorialTests(SurveyService service) : base(service)
    {
    }

    [Fact]
    public void TheFirstPromptsShowOnceEachAtTheirMomentAndHideAtTheirAction()
    {
        Start();
        // Tutorial0 appears between one and two seconds after start.
        Play("wait 1");
        Assert.Null(Find("Tutorial0"));
        Play("wait 1");
        Assert.NotNull(Find("Tutorial0"));
        Assert.Contains(Log, l => l.StartsWith("Answers: Tutorial_ReadyToStart"));

        Play("click Network0/Trigger");
        Assert.Null(Find("Tutorial0"));
        Play("wait 1.1");
        Assert.NotNull(Find("Tutorial2"));
        Assert.Contains(Log, l => l.StartsWith("Answers: Tutorial_FirstLike"));
        Play("click Tutorial2");
        Assert.Null(Find("Tutorial2"));

        // Three more likes bring up the prompt to expand the network, which the expand click then
        // hides.
        for (int i = 0; i < 3; i++) Play("click Network0/Trigger", "wait 1.1");
        Assert.NotNull(Find("Tutorial3"));
        Assert.Contains(Log, l => l.StartsWith("Answers: Tutorial_ExpandTwitterNetwork"));
        Play("click Network0/Expand");
        Assert.Null(Find("Tutorial3"));

        // After the restart, the same moments bring up no prompt buttons, since each prompt shows
        // only once.
        Restart();
        Play("wait 2", "click Network0/Trigger", "wait 1.1");
        Assert.Empty(Find("Tutorials").GetComponentsInChildren<Button>());
    }

    [Fact]
    public void TheManagerPromptsLeadBackToTheNetworksAndThenToTheBoosters()
    {
        Seed(150);
        // Marking steps One to Five as seen skips the early prompts, so the manager prompts begin
        // at Tutorial6.
        foreach (var step in new[] { "One", "Two", "Three", "Four", "Five" }) ES2.Save("true", "HasSeenTutorial" + step);
        Start();
        // The booster stays disabled and gray until Tutorial9 is reached.
        Assert.False(Interactable("HypeBooster"));
        Assert.True(Find("HypeBooster").GetComponent<GrayscaleElement>().IsGray);

        Play("wait 1.1");
        Assert.NotNull(Find("Tutorial6"));
        Play("click ManagersButton", "wait 1");
        Assert.Null(Find("Tutorial6"));
        Assert.NotNull(Find("Tutorial7"));
        // The manager list is locked while Tutorial7 waits for the hire, and unlocked once
        // Manager0 is hired.
        Assert.False(Find("ManagersView/Scroll").GetComponent<ScrollRect>().enabled);

        Play("click Manager0/Hire", "wait 1.1");
        Assert.Null(Find("Tutorial7"));
        Assert.NotNull(Find("Tutorial8"));
        Assert.True(Find("ManagersView/Scroll").GetComponent<ScrollRect>().enabled);

        Play("click HomeButton", "wait 1");
        Assert.Null(Find("Tutorial8"));
        Assert.NotNull(Find("Tutorial9"));
        Assert.True(ES2.Exists("HasSeenTutorialNine"));
        Assert.False(Find("HypeBooster").GetComponent<GrayscaleElement>().IsGray);
        Assert.True(Interactable("HypeBooster"));
        Play("click Tutorial9");
        Assert.Null(Find("Tutorial9"));
        // Exactly these four tutorial events are logged, in this order.
        Assert.Equal(new[] { "Tutorial_Manager1", "Tutorial_Manager2", "Tutorial_Manager3", "Tutorial_Boosters" },
            Log.Where(l => l.StartsWith("Answers: Tutorial_")).Select(l => l.Split(' ')[1]));
    }
}
