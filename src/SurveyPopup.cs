/*
 * Shows one survey question at a time. Each child of Container that has a ToggleGroup is a
 * question, and Survey.CurrentIndex picks which child is visible. Submit sends the position of the
 * selected answer through Survey.ReportAnswer, waits for the request to finish, and runs Setup
 * again. When the chosen child has no ToggleGroup, or Submit finds no visible group, IsDone is set
 * and the popup hides, which ends EventTracker's wait.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SurveyPopup : MonoBehaviour {
    public Transform Container;
    public AnimationManager AnimManager;
	public bool IsDone = false;
	private bool isReporting;

	public SurveyPopup Open() {
		AnimationElement animEl = GetComponent<AnimationElement> ();
		// Opens only when this element is not already the active one.
		if (AnimManager != null && AnimManager.activeElement != animEl) {
			AnimManager.OpenElement (this.gameObject.GetComponent<AnimationElement> ());
		}
		return this;
	}

	void Awake() { 
		GetComponent<AnimationElement> ().IsActive = false;
		GetComponent<AnimationElement> ().Setup ();
	}

    // Use this for initialization
    void Start () {
        Setup();
    }

	private void Setup() {
        ToggleGroup[] toggleGroups = Container.GetComponentsInChildren<ToggleGroup>();
        foreach (ToggleGroup toggleGroup in toggleGroups)
        {
			toggleGroup.gameObject.SetActive (false);
        }
        int currentQuestionIndex = Survey.CurrentIndex;
        // With an index past the last child, every question stays hidden and IsDone is left
        // unchanged.
        if (Container.childCount <= currentQuestionIndex) return;
        Transform currentQuestion = Container.GetChild(currentQuestionIndex);
        if (currentQuestion.GetComponent<ToggleGroup>() != null)
        {
            currentQuestion.gameObject.SetActive(true);
        }
        else {
			IsDone = true;
            gameObject.SetActive(false);
            GetComponent<AnimationElement>().IsActive = false;
        }
    }
	
	// Update is called once per frame
	void Update () { }

    // A send cut short by closing the popup no longer blocks Submit.
    void OnDisable()
    {
        isReporting = false;
    }

    public void OnSubmit()
    {
        // GetComponentInChildren skips inactive objects, so this finds the one question Setup left
        // visible.
        ToggleGroup toggleGroup = Container.GetComponentInChildren<ToggleGroup>();
        if (toggleGroup == null)
        {
			IsDone = true;
            gameObject.SetActive(false);
            GetComponent<AnimationElement>().IsActive = false;
            return;
        }
        int currentQuestionIndex = toggleGroup.transform.GetSiblingIndex();
        List<Toggle> answer = toggleGroup.ActiveToggles().ToList();
        // Submitting with nothing selected, or while the last answer is still being sent, is ignored.
        if (answer.Count == 0 || isReporting) {
            return;
        }
        // The answer index is the selected toggle's position among its siblings; if several are
        // active, the first one counts.
        int currentAnswerIndex = answer.First().transform.GetSiblingIndex();

        StartCoroutine(ReportAnswer(currentQuestionIndex, currentAnswerIndex));
    }

	private IEnumerator ReportAnswer(int questionIndex, int answerIndex)
    {
        Debug.Log("SURVEY REPORT ANSWER: " + questionIndex + " - " + answerIndex);
        isReporting = true;
        UnityEngine.Networking.UnityWebRequestAsyncOperation req = Survey.ReportAnswer(questionIndex, string.Empty, answerIndex);

        // Yielding the async operation resumes this coroutine once the request completes.
        yield return req;
        isReporting = false;

        // Shows whichever question Survey.CurrentIndex now points to.
        Setup();
    }
}
