/*
 * Checks about once a second which managers the player can afford, and drives the shared
 * new-manager flag and the manager tutorials. A manager not yet flagged is marked affordable when
 * income is at least its cost and its resource is not in Auto mode and has a count above zero.
 * When income falls below the cost, the marks are cleared and the flag is hidden. ResetManagers
 * clears the flag and every manager's card.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ManagerManager : MonoBehaviour
{
    public Manager[] Managers;
    private float timer;
    public GameObject NewManagerFlag;

    void Start()
    {
        for (int i = 0; i < Managers.Length; i++) {
            // Each manager's BigNum cost is built here for Manager.Start to print.
            Managers[i].InitBigNum();
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        // At 60 frames a second about 61 frames pass between checks; the timer resets to zero,
        // dropping any time past one second.
        if (timer > 1.0f) {
            CheckAvailableManagers();
            timer = 0.0f;
        }
    }

    private void CheckAvailableManagers()
    {
        foreach (Manager manager in Managers)
        {
            if(!manager.HasShownFlag) {
                // Income equal to the cost counts as affordable.
                if (MainLoop.Instance.State.IncomeEngine.Income.IsGreaterThan(manager.HireCostBigNum) || MainLoop.Instance.State.IncomeEngine.Income.IsEqualTo(manager.HireCostBigNum)) {
                    Resource resource = MainLoop.Instance.State.Resources[manager.ManagerId];
                    if (resource.Mode != ResourceRunMode.Auto && resource.Count > 0) {
                        manager.HasShownFlag = true;
                        manager.isAffordable = true;
                        // The flag and tutorial six appear only while the manager card is not
                        // visible in the hierarchy.
                        if (!manager.gameObject.activeInHierarchy) {
                            ToggleNewManagerFlag(true);
                            ShowManagerTutorial();
                        }
                    }
                }
            }
            // The single NewManagerFlag is hidden here whatever the state of the other managers.
            if (manager.HireCostBigNum.IsGreaterThan(MainLoop.Instance.State.IncomeEngine.Income) && manager.isAffordable)
            {
                manager.isAffordable = false;
                manager.HasShownFlag = false;
                ToggleNewManagerFlag(false);
            }
        }
    }

    private void ShowManagerTutorial()
    {
        if (TutorialManager.Instance.OkToShowTutorial() == true && !ES2.Exists("HasSeenTutorialSix")) {
            EventTracker.Instance.LogGeneric("Tutorial_Manager1");
            ES2.Save("true", "HasSeenTutorialSix");
            TutorialManager.Instance.ShowTutorial(6);
        }
    }

    public void ToggleNewManagerFlag(bool state)
    {
        // A tutorial still showing is hidden whenever the flag changes, and the hire tutorial
        // follows if tutorials are on and tutorial seven is unseen.
        if(TutorialManager.Instance.TutorialIsPlaying())
        {
            TutorialManager.Instance.HideTutorial();

            if(TutorialManager.Instance.TutorialEnabled == true && !ES2.Exists("HasSeenTutorialSeven"))
            {
                StartCoroutine(ShowHireTutorial());
            }
        }
        
        NewManagerFlag.SetActive(state);
    }

    private IEnumerator ShowHireTutorial()
    {
        yield return new WaitForSeconds(0.8f);
        ScrollRect scrollRect = GameObject.Find("ManagersView").GetComponentInChildren<ScrollRect>();
        // Scrolling in ManagersView stays off while tutorial seven shows; Manager.HireButtonClick
        // turns it back on.
        scrollRect.enabled = false;
        EventTracker.Instance.LogGeneric("Tutorial_Manager2");
        ES2.Save("true", "HasSeenTutorialSeven");
        TutorialManager.Instance.ShowTutorial(7);
    }

    public void ResetManagers()
    {
        // MainLoop.Prestige calls this to return every card to its unhired state.
        ToggleNewManagerFlag(false);
        for (int i = 0; i < Managers.Length; i++) {
            Managers[i].ResetManager();
        }
    }
}
