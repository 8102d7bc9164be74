using UnityEngine;
using UnityEngine.UI;

public class SurveyQuestionPrefix : MonoBehaviour {
    public Transform Parent;

	// Use this for initialization
	void Start () {
        int current = Parent.GetSiblingIndex ();
        Text t = GetComponent<Text> ();
        // The key comes from the question's sibling index, e.g. "survey.question.0.prefix".
        t.text = TextResource.GetString ("survey.question." + current + ".prefix");
    }
	
	// Update is called once per frame
	void Update () {}
}
