using UnityEngine;

/// <summary>
/// Shows the tutorial prompts, one at a time. Callers decide when a prompt is due and save its
/// "HasSeenTutorial..." key; the scene hooks each prompt's own button to HideTutorial.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Instance;

    public bool TutorialEnabled = true;
    // The prompts 0..9, by the index callers pass to ShowTutorial.
    public GameObject[] Tutorials;
    public AnimationManager AnimManager;
    public BoosterManager BoosterManager;

    // Index of the prompt on screen, or -1 when none is.
    private int shownTutorial = -1;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows prompt index, hiding any other prompt that is still shown.
    /// </summary>
    public void ShowTutorial(int index)
    {
        if (shownTutorial != -1 && shownTutorial != index)
        {
            Tutorials[shownTutorial].SetActive(false);
        }
        Tutorials[index].SetActive(true);
        shownTutorial = index;
    }

    /// <summary>
    /// Hides the shown prompt. Hiding prompt 8 (back to the networks) leads on to prompt 9 (the
    /// boosters) the first time, which also unlocks the boosters.
    /// </summary>
    public void HideTutorial()
    {
        if (shownTutorial == -1)
        {
            return;
        }

        int hidden = shownTutorial;
        Tutorials[hidden].SetActive(false);
        shownTutorial = -1;

        if (hidden == 8 && !ES2.Exists("HasSeenTutorialNine"))
        {
            ShowBoosterTutorial();
        }
    }

    public bool TutorialIsPlaying()
    {
        return shownTutorial != -1;
    }

    /// <summary>
    /// True while tutorials are on, no prompt is shown and no popup is open.
    /// </summary>
    public bool OkToShowTutorial()
    {
        return TutorialEnabled && !TutorialIsPlaying() && !AnimManager.PupupIsShowing;
    }

    /// <summary>
    /// The key is saved before GrayscaleBoosters runs, since that reads it to take the grey off.
    /// MainLoop's booster timers read the same key.
    /// </summary>
    private void ShowBoosterTutorial()
    {
        EventTracker.Instance.LogGeneric("Tutorial_Boosters");
        ShowTutorial(9);
        ES2.Save("true", "HasSeenTutorialNine");
        BoosterManager.GrayscaleBoosters();
    }
}
