using UnityEngine;
using UnityEngine.UI;

public class SurveyQuestionAlternative : MonoBehaviour {
    public Transform Parent;

	// Use this for initialization
	void Start () {
        int current = Parent.GetSiblingIndex ();
        Text t = GetComponent<Text> ();
        // The key uses the question's sibling index and this text's parent index, e.g.
        // "survey.question.2.alternative.1".
        t.text = TextResource.GetString ("survey.question." + current + ".alternative." + transform.parent.GetSiblingIndex());
    }
	
	// Update is called once per frame
	void Update () {}
}
