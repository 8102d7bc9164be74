/*
 * Counts how many survey questions have been answered, decides when to show the survey and posts
 * answers through API.Post. The index is loaded from ES2 storage once and saved after each answer.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

public static class Survey
{
	public static int CurrentIndex { get; private set; }

	static Survey()
	{
		try
		{
			CurrentIndex = ES2.Load<int>("survey.txt?tag=index");
		}
		catch 
		{ 
			CurrentIndex = 0;
		}
	}

	public static bool ShouldShow(GameState state, DateTime installDate)
	{
		bool hasConnection = Application.internetReachability != NetworkReachability.NotReachable;
		// Only indices 0 to 2 are asked, so three answers end the survey.
		bool askedAllQuestions = CurrentIndex > 2;
		// Requires every resource count to be above zero, more than two days since install, and
		// lifetime plus current income above 1e7.
		bool hasExampleOfIncome = state.Resources.All(r => r.Count > 0) && DateTime.Now.Subtract(installDate).TotalDays > 2 && state.LifeTimeIncome.Add(state.IncomeEngine.TotalIncome).IsGreaterThan(new BigNum(1f, 7));

		bool openedAppForFewDays = DateTime.Now.Subtract(installDate).TotalDays > 4;

		return hasConnection && !askedAllQuestions && (hasExampleOfIncome || openedAppForFewDays);
	}

	public static UnityWebRequestAsyncOperation ReportAnswer(int question, string answer, int questionResponse = -1)
	{
		JObject surveyResponse = new JObject();
		surveyResponse.Add("SurveyName", Application.productName);
		surveyResponse.Add("DeviceToken", API.DeviceToken);
		surveyResponse.Add("QuestionID", question);

		if (questionResponse >= 0)
		{
			surveyResponse.Add("QuestionResponse", questionResponse);
		}

		if (!string.IsNullOrEmpty(answer))
		{
			surveyResponse.Add("QuestionTextResponse", answer);
		}

		// The index advances and is saved before the request is sent, so the question counts as
		// asked even if the request fails.
		CurrentIndex++;
		ES2.Save(CurrentIndex, "survey.txt?tag=index");

		return API.Post("SurveyResponse/", surveyResponse);
	}
}
