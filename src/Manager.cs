/*
 * Controls the hire card of one manager: its price, a grayscale look while unaffordable, and the
 * hire action. ManagerManager calls InitBigNum and sets isAffordable and HasShownFlag about once a
 * second, and Update turns those flags into a normal or grayscale look and an enabled or disabled
 * button. Hiring switches the resource at ManagerId to automatic mode, takes the cost from income
 * and saves. ResetManager returns the card to its unhired, grayed state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Manager : MonoBehaviour
{
    /// <summary>
    /// Index into MainLoop.Instance.State.Resources for the resource this manager runs.
    /// </summary>
    [SerializeField] public int ManagerId;
    [SerializeField] private int HireCost;
    [SerializeField] private GameObject priceObject;
    [SerializeField] private Text PriceText;
    [SerializeField] private GameObject PurchaseConfirm;

    public BigNum HireCostBigNum;
    [HideInInspector] public bool isAffordable;
    [HideInInspector] public bool HasShownFlag;
    private bool hired;

    private GrayscaleElement grayscaleElement;
    private Button hireButton;
    private bool isGrayscaled = false;

    public void InitBigNum()
    {
        // Has to run before Start, which prints HireCostBigNum; ManagerManager.Start calls it for
        // each manager in its array.
        HireCostBigNum = new BigNum(HireCost);
    }

    private void Start()
    {
        grayscaleElement = GetComponent<GrayscaleElement>();
        hireButton = GetComponentInChildren<Button>();
        PriceText.text = NumberFormatter.GetDisplayFormat(HireCostBigNum, false, true);

        // A resource already in Auto mode means this manager was hired earlier, so the card starts
        // out hired.
        if (MainLoop.Instance.State.Resources[ManagerId].Mode == ResourceRunMode.Auto)
        {
            hired = true;
            hireButton.gameObject.SetActive(false);
            priceObject.SetActive(false);
            PurchaseConfirm.SetActive(true);
            hireButton.gameObject.SetActive(false);
        }
        else
        {
            ApplyGrayscaleMaterial();
        }
    }

    private void Update()
    {
        // isGrayscaled records which look is applied, so each switch happens once per change
        // instead of every frame; a hired manager is never grayed again.
        if (isAffordable && isGrayscaled)
        {
            isGrayscaled = false;
            ApplyNormalMaterial();
        }
        if (!isAffordable && !isGrayscaled && !hired)
        {
            ApplyGrayscaleMaterial();
        }
    }

    public void ApplyGrayscaleMaterial()
    {
        isGrayscaled = true;
        // The null checks allow calls that arrive before Start has looked up the button and the
        // grayscale element.
        if (hireButton != null)
        {
            hireButton.interactable = false;
        }
        if (grayscaleElement != null)
        {
            grayscaleElement.ApplyGrayscale();
        }
    }

    public void ApplyNormalMaterial()
    {
        hireButton.interactable = true;
        grayscaleElement.UnApplyGrayscale();
    }

    public void HireButtonClick()
    {
        // Hiring while the tutorial plays closes it and turns ManagersView scrolling back on,
        // which the hire tutorial had turned off; tutorial eight follows once.
        if(TutorialManager.Instance.TutorialEnabled == true && TutorialManager.Instance.TutorialIsPlaying() == true)
        {
            TutorialManager.Instance.HideTutorial();
            ScrollRect scrollRect = GameObject.Find("ManagersView").GetComponentInChildren<ScrollRect>();
            scrollRect.enabled = true;
            
            if(!ES2.Exists("HasSeenTutorialEight")) {
                StartCoroutine(BackToNetworkTutorial());
            }

        }

        hired = true;
        hireButton.interactable = false;
        hireButton.gameObject.SetActive(false);
        priceObject.SetActive(false);
        PurchaseConfirm.SetActive(true);
        // The resource switches to automatic mode and the hire cost is subtracted from income
        // before the state is saved.
        MainLoop.Instance.State.Resources[ManagerId].ChangeResourceRunMode(ResourceRunMode.Auto);
        MainLoop.Instance.State.IncomeEngine.SubtractFromIncome(HireCostBigNum);
        GameState.Save(MainLoop.Instance.State);
    }


    private IEnumerator BackToNetworkTutorial()
    {
        yield return new WaitForSeconds(1.0f);
        EventTracker.Instance.LogGeneric("Tutorial_Manager3");
        // The flag is saved before the tutorial shows, so tutorial eight appears only once across
        // sessions.
        ES2.Save("true", "HasSeenTutorialEight");
        TutorialManager.Instance.ShowTutorial(8);

        GameObject homeButton = GameObject.Find("HomeButton");
        if(homeButton)
        {
            Button button = homeButton.GetComponent<Button>();
            // The listener stays on HomeButton, which is why HideBackToNetworkTutorial checks that
            // a tutorial is playing before hiding it.
            button.onClick.AddListener(HideBackToNetworkTutorial);
        }
    }

    private void HideBackToNetworkTutorial()
    {
        if(TutorialManager.Instance.TutorialIsPlaying())
        {
            TutorialManager.Instance.HideTutorial();
        }
    }

    public void ResetManager()
    {
        // With isAffordable set false, Update keeps the gray look until ManagerManager finds the
        // manager affordable again.
        ApplyGrayscaleMaterial();
        isAffordable = false;
        HasShownFlag = false;

        if(hireButton != null)
        {
            hireButton.gameObject.SetActive(true);
        }

        priceObject.SetActive(true);
        hired = false;
        PurchaseConfirm.SetActive(false);
    }
}
