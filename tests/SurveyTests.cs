/*
 * Checks when the survey becomes due, from game progress and the first-start date. It then answers
 * every question through the popup, confirming each submit reaches SurveyService and advances the
 * saved question index. Service.Lines holds what the service received.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

public class SurveyTests : GameTest
{
    public SurveyTests(SurveyService service) : base(service)
    {
    }

    /// <summary>
    /// Responses arrive asynchronously, so the service lines are polled up to 100 times at 20 ms
    /// (about two seconds) before the final assert.
    /// </summary>
    private void AwaitService(string line)
    {
        for (int i = 0; i < 100 && !Service.Lines.Contains(line); i++) Thread.Sleep(20);
        Assert.Contains(line, Service.Lines);
    }

    [Fact]
    public void WhenDueTheSurveyAsksEachQuestionInTurnAndPostsTheChosenAnswer()
    {
        var state = new GameState();
        // For a fresh state, a start three days back is not enough and five days is. A start at
        // MaxValue is never due.
        Assert.False(Survey.ShouldShow(state, DateTime.Now.AddDays(-3)));
        Assert.True(Survey.ShouldShow(state, DateTime.Now.AddDays(-5)));
        Assert.False(Survey.ShouldShow(state, DateTime.MaxValue));
        // Buying one of each network after the first, automating the first and stepping 2e7
        // seconds brings the threshold down to three days, though one day is still too soon.
        foreach (var resource in state.Resources.Skip(1)) resource.AddCount(1, state.IncomeEngine);
        state.Resources[0].ChangeResourceRunMode(ResourceRunMode.Auto);
        state.IncomeEngine.Step(2e7f);
        Assert.True(Survey.ShouldShow(state, DateTime.Now.AddDays(-3)));
        Assert.False(Survey.ShouldShow(state, DateTime.Now.AddDays(-1)));

        Start();
        Assert.Equal(0, Survey.CurrentIndex);
        MainLoop.Instance.SurveyPopup.Open();
        Play("wait 1");
        Assert.Equal(TextResource.GetString("survey.question.0.text"), Text("Question0/Text"));
        Assert.Equal(TextResource.GetString("survey.question.0.alternative.2"), Text("Question0/Answer2/Label"));
        Assert.Null(Find("Question1"));

        // Submitting with no answer chosen leaves the survey on question 0.
        Play("click SurveyPopup/Submit");
        Assert.Equal(0, Survey.CurrentIndex);
        // Toggling Answer1 and then Answer2 leaves Answer2 as the choice, as the posted response=2
        // shows.
        Play("toggle Question0/Answer1 on", "toggle Question0/Answer2 on");
        // A second tap before the answer is sent is ignored.
        var submit = Find("SurveyPopup/Submit").GetComponent<UnityEngine.UI.Button>();
        submit.onClick.Invoke();
        submit.onClick.Invoke();
        Play("wait 0.2");
        AwaitService("SurveyResponse token=" + API.DeviceToken + " question=0 response=2");
        // The next index is saved, and question 0 is replaced by question 1.
        Assert.Equal(1, ES2.Load<int>("survey.txt?tag=index"));
        Assert.Null(Find("Question0"));
        Assert.Equal(TextResource.GetString("survey.question.1.text"), Text("Question1/Text"));

        Play("toggle Question1/Answer0 on", "click SurveyPopup/Submit", "wait 0.2", "toggle Question2/Answer1 on", "click SurveyPopup/Submit", "wait 0.5");
        AwaitService("SurveyResponse token=" + API.DeviceToken + " question=2 response=1");
        // After the last question the popup reports done and is removed, and the survey is no
        // longer due even five days out.
        Assert.True(MainLoop.Instance.SurveyPopup.IsDone);
        Assert.Null(Find("SurveyPopup"));
        Assert.False(Survey.ShouldShow(state, DateTime.Now.AddDays(-5)));
    }
}
