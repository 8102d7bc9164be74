/*
 * Drives one network's on-screen panel from the Resource it receives through SetResource. Update
 * runs every frame: it draws the progress bar and timer, spots finished cycles by the bar dropping
 * back, refreshes cost and income labels, and enables buying when Income covers the price. Clicks
 * start or hype a cycle, and ExpandClick buys units through the shared IncomeEngine and saves the
 * game state. Tutorial steps are shown once each, recorded under ES2 keys. A coroutine pulses the
 * hype sprite while the cycle is hyped.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
/// Its the visible representation and interface for a network.
/// </summary>
public class ResourceInteraction : MonoBehaviour
{
    // Interface connections
    [SerializeField] [Header("Connections")] private Button Trigger;
    /// <summary>
    /// Made clickable or not every frame by Update, depending on whether the current cost can be
    /// paid.
    /// </summary>
    [SerializeField] private Button Expand;
    [SerializeField] private Image ProgressBar;
    [SerializeField] private Image ExpandBar;
    [SerializeField] private Image HypeSprite;
    [SerializeField] private RawImage BubblePattern;

    [SerializeField] private Text Income;
    [SerializeField] private Text IncomeBackground;
    [SerializeField] private Text Timer;
    [SerializeField] private Text ExpandText;
    [SerializeField] private Text ExpandTextTotal;

    [SerializeField] private Transform CompletionParticlePosition;
    [SerializeField] private GameObject CompletionParticle;
    [SerializeField] private GameObject BuyableItemFrame;
    [SerializeField] private GameObject LockedItemFrame;
    [SerializeField] private Text BuyableCostText;
    [SerializeField] private Button BuyableButton;
    [SerializeField] private Button FrameBGButton;

    [SerializeField] private GameObject IconHolder;
    [SerializeField] private GameObject HypeParticle;
    [SerializeField] private ParticleSystem milestoneFX;

    //Its very representation
    public Resource resource { get; private set; }

    //script references
    private GrayscaleElement grayscaleElement;

    //interface status
    public bool IsFull;
    /// <summary>
    /// Marks that the cycle in progress is hyped. Update clears it when that cycle completes, and
    /// the hype pulse coroutine runs only while it is true.
    /// </summary>
    public bool IsHyped;
    public bool IsTimeBoosted;
    public bool IsBoosted;
    /// <summary>
    /// Holds the running pulse coroutine so that only one runs at a time. It is cleared in
    /// OnDisable so that HypeNetwork can start a fresh pulse after re-enabling.
    /// </summary>
    private Coroutine HypeCoroutine;

    //clicks
    private int clicks;

    //tutorial
    private bool firstTimeClickTutorial;
    private bool ExpandCLickTutorial;

    /// <summary>
    /// Horizontal scroll position of the bubble pattern, moved by 0.01 per frame while the bar is
    /// shown full.
    /// </summary>
    private float offset;
    private Color hypeSpriteColor;

    [SerializeField]
    private AudioClip clickSound;
    [SerializeField]
    private AudioClip hypeSound;
    [SerializeField]
    private AudioClip[] expandSound;

    /// <summary>
    /// The starting colour is cached so the hype pulse can fade back to it.
    /// </summary>
    private void Awake()
    {
        hypeSpriteColor = HypeSprite.color;
    }

    /// <summary>
    /// resource.Id is read here, so SetResource has to have run before this.
    /// </summary>
    void Start()
    {
        //First run
        if(TutorialManager.Instance.TutorialEnabled && resource.Id == 0 && !ES2.Exists("HasSeenTutorialOne"))
        {
            StartCoroutine(StartTutorial());
        }

        grayscaleElement = this.GetComponent<GrayscaleElement>();
    }

    /// <summary>
    /// An Income above 1 is treated as an existing save, so the tutorial is switched off. Otherwise
    /// it waits 1.6 s, shows step 0 once, and arms firstTimeClickTutorial so the next click hides
    /// it.
    /// </summary>
    IEnumerator StartTutorial()
    {
        //If its played before
        if(MainLoop.Instance.State.IncomeEngine.Income.IsGreaterThan(new BigNum(1)))
        {
            TutorialManager.Instance.TutorialEnabled = false;
            yield break;
        }

        yield return new WaitForSeconds(1.6f);
        TutorialManager.Instance.ShowTutorial(0);
        EventTracker.Instance.LogGeneric("Tutorial_ReadyToStart");
        ES2.Save("true", "HasSeenTutorialOne");

        firstTimeClickTutorial = true;
    }

    /// <summary>
    /// Binds the model and draws the panel at once. A resource with no units gets the locked frame.
    /// </summary>
    public void SetResource(Resource resource)
    {
        this.resource = resource;
        SetExpandText();
        SetIncomeText();
        SetTimer(resource.Fraction);
        if(resource.Count == 0) ActivateLockedFrame(true);

    }

    /// <summary>
    /// The resource may not be assigned yet when the object is enabled, so the hype check waits for
    /// it in a coroutine.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(YieldForResource());

        // The milestone effect stays paused at time 1 until TriggerMilestoneFX rewinds it to 0 and
        // plays it.
        milestoneFX.Pause();
        milestoneFX.time = 1;
    }

    IEnumerator YieldForResource()
    {
        while (this.resource == null)
        {
            yield return null;
        }
        // Restores the hype display for a resource whose current cycle is already hyped. The extra
        // click means one more click this cycle already counts as a repeat.
        if (resource.Hyped)
        {
            IsHyped = true;
            clicks++;
            HypeNetwork();
        }
    }

    private void OnDisable()
    {
        HypeCoroutine = null;
    }
    private float lastprogressFillAmount;
    /// <summary>
    /// The model advances elsewhere. This only reflects its current state on screen.
    /// </summary>
    void Update()
    {
        float fraction = resource.Fraction;
        // In Auto mode above 2 cycles per second, the bar is drawn full with a scrolling pattern
        // and the timer at zero.
        if (resource.Mode == ResourceRunMode.Auto && resource.GetClicksPerSecond().IsSmallNumber() && resource.GetClicksPerSecond().GetSmallNumber() > 2)
        {
            IsFull = true;
        }
        else
        {
            IsFull = false;
        }

        ProgressBar.fillAmount = fraction;

        //Completion particle effect
        if (IsFull || lastprogressFillAmount > fraction)
        {
            if (TutorialManager.Instance.OkToShowTutorial() && !ES2.Exists("HasSeenTutorialTwo"))
            {
                FirstTimeLikeTutorial();  
            }
            clicks = 0;
            //Trigger completion particles
            if (IsHyped)
            {
                GameObject.Instantiate(CompletionParticle, CompletionParticlePosition);
                //Kill hype actual hype
                IsHyped = false;
            }
        }
        lastprogressFillAmount = resource.Fraction;

        SetTimer(resource.Fraction);
        SetIncomeText();
        SetExpandText();

        // The affordability check prices GetExpandCount units. In max mode that count is -1, and
        // GetCost(-1) returns the price of a single unit.
        if (MainLoop.Instance.State.IncomeEngine.Income.IsGreaterThan(resource.GetCost(GetExpandCount())) || MainLoop.Instance.State.IncomeEngine.Income.IsEqualTo(resource.GetCost(GetExpandCount())))
        {
            Expand.interactable = true;
            BuyableButton.gameObject.SetActive(true);
            // A resource with no units is greyed out while it cannot be afforded, and the grey is
            // removed once it can be.
            if (resource.Count == 0 && grayscaleElement.IsGray)
            {
                grayscaleElement.UnApplyGrayscale();
            }

            if (TutorialManager.Instance.OkToShowTutorial())
            {
                CheckTutorialExpand();
            }
        }
        else
        {
            if (resource.Count == 0 && !grayscaleElement.IsGray)
            {
                grayscaleElement.ApplyGrayscale();
            }
            Expand.interactable = false;
            BuyableButton.gameObject.SetActive(false);
        }

        if (IsFull)
        {
            BubblePattern.gameObject.SetActive(true);
            ProgressBar.fillAmount = 1;
            SetTimer(0);
            offset -= 0.01f;
            if (offset == 10) offset = 0;
            if (BubblePattern != null) BubblePattern.uvRect = new Rect(offset, 0, BubblePattern.uvRect.width, BubblePattern.uvRect.height);
        }
    }

    private void FirstTimeLikeTutorial()
    {
        TutorialManager.Instance.ShowTutorial(2);
        EventTracker.Instance.LogGeneric("Tutorial_FirstLike");
        ES2.Save("true", "HasSeenTutorialTwo");
    }

    /// <summary>
    /// true shows the locked and buyable frames with the price and disables the background button.
    /// false reverses this.
    /// </summary>
    public void ActivateLockedFrame(bool state)
    {
        if (BuyableItemFrame)
            BuyableItemFrame.SetActive(state);

        if (FrameBGButton)
            FrameBGButton.interactable = !state;

        if (LockedItemFrame)
            LockedItemFrame.SetActive(state);

        if(BuyableCostText && state)
        {
            BuyableCostText.text = NumberFormatter.GetDisplayFormat(resource.GetCost(GetExpandCount()), false, true, 3);
        }    
    }

    /// <summary>
    /// A click plays a sound only when the cycle is idle and not hyped, and it has an effect only
    /// once the resource owns units.
    /// </summary>
    public void TriggerClick()
    {
        if (TutorialManager.Instance.TutorialEnabled)
        {
            CheckTutorialClick();
        }

        if(AudioManager.Instance != null && clickSound != null && !resource.Hyped && resource.Fraction == 0)
        {
            AudioManager.Instance.PlayClip(clickSound);
        }

        if (resource.Count > 0)
        {
            clicks++;
            // A repeat click within a cycle, or any click in Auto mode, hypes the cycle. Trigger
            // then starts a single run if the resource is stopped.
            if (clicks > 1 || resource.Mode == ResourceRunMode.Auto)
            {
                resource.SetHyped();
                HypeNetwork();
            }

            resource.Trigger();
        }
    }

    /// <summary>
    /// An ExpandMultiplier of -1 buys as many units as Income allows. Any other value buys exactly
    /// that many.
    /// </summary>
    public void ExpandClick()
    {
        if (ExpandCLickTutorial)
        {
            ExpandCLickTutorial = false;
            TutorialManager.Instance.HideTutorial();
        }

        BigNum cost;
        int count = resource.GetMaxBuy(MainLoop.Instance.State.IncomeEngine.Income);
        if(MainLoop.Instance.ExpandMultiplier == -1)
        {
            cost = resource.GetCost(count);
        }
        else
        {
            cost = resource.GetCost(MainLoop.Instance.ExpandMultiplier);
            count = MainLoop.Instance.ExpandMultiplier;
        }

        // If the price cannot be paid, nothing changes. In max mode GetMaxBuy returns 0,
        // GetCost(0) prices one unit, and that price exceeds Income.
        if(cost.IsGreaterThan(MainLoop.Instance.State.IncomeEngine.Income))
        {
            return;
        }
        else
        {
            if(resource.Count == 0)
            {
                EventTracker.Instance.LogGeneric("Unlock_network_" + resource.Id);
            }
            ActivateLockedFrame(false);
            // cost was computed before AddCount raises Cost, so the amount subtracted is the price
            // at the moment of purchase.
            resource.AddCount(count, MainLoop.Instance.State.IncomeEngine);
            MainLoop.Instance.State.IncomeEngine.SubtractFromIncome(cost);

            if(AudioManager.Instance != null && clickSound != null)
            {
                // Picks one of the expand clips at random.
                int i = UnityEngine.Random.Range(0, expandSound.Length);
                AudioManager.Instance.PlayClip(expandSound[i]);
            }

            SetTimer(resource.Fraction);

            // The state is saved straight after each purchase.
            GameState.Save(MainLoop.Instance.State);
        }
    }

    /// <summary>
    /// The first click after the opening tutorial hides it. On resource 2 the hype tutorial is
    /// shown once, and later clicks there hide any tutorial that is playing.
    /// </summary>
    private void CheckTutorialClick()
    {
        if (firstTimeClickTutorial)
        {
            firstTimeClickTutorial = false;
            TutorialManager.Instance.HideTutorial();
        }

        if(resource.Id == 2)
        {
            if (!ES2.Exists("HasSeenTutorialFive"))
            {
                TutorialManager.Instance.ShowTutorial(5);
                EventTracker.Instance.LogGeneric("Tutorial_Hype");
                ES2.Save("true", "HasSeenTutorialFive");
            }
            else if(TutorialManager.Instance.TutorialIsPlaying())
            {
                TutorialManager.Instance.HideTutorial();
            }
        }
    }

    /// <summary>
    /// Expand tutorials are shown once each, for resource 0 and resource 1. ExpandCLickTutorial
    /// makes the next ExpandClick hide the tutorial.
    /// </summary>
    private void CheckTutorialExpand()
    {
        if (resource.Id == 0 && !ES2.Exists("HasSeenTutorialThree") && !ExpandCLickTutorial)
        {
            TutorialManager.Instance.ShowTutorial(3);
            ExpandCLickTutorial = true;
            EventTracker.Instance.LogGeneric("Tutorial_ExpandTwitterNetwork");
            ES2.Save("true", "HasSeenTutorialThree");
        }

        if(resource.Id == 1 && !ES2.Exists("HasSeenTutorialFour") && !ExpandCLickTutorial)
        {
            TutorialManager.Instance.ShowTutorial(4);
            ExpandCLickTutorial = true;
            EventTracker.Instance.LogGeneric("Tutorial_UnlockFriendbook");
            ES2.Save("true", "HasSeenTutorialFour");
        }
    }

    /// <summary>
    /// A multiplier of 0 maps to 0. Every other value, including -1 for max mode, is passed through
    /// unchanged.
    /// </summary>
    int GetExpandCount()
    {
        int count = 0;
        switch (MainLoop.Instance.ExpandMultiplier)
        {
            case 0:
                break;
            default:
                count = MainLoop.Instance.ExpandMultiplier;
                break;
        }

        return count;
    }

    void SetIncomeText()
    {
        Income.text = NumberFormatter.GetDisplayFormat(resource.GetIncomePerClick(MainLoop.Instance.State.IncomeEngine.GetGlobalIncomeMultiplier()), false, false);
        IncomeBackground.text = Income.text;
    }

    /// <summary>
    /// In max mode with an affordable count the label shows "cost xcount". A fixed multiplier above
    /// 1 shows "cost xN". Otherwise the label shows the price alone.
    /// </summary>
    void SetExpandText()
    {
        BigNum cost;
        var count = resource.GetMaxBuy(MainLoop.Instance.State.IncomeEngine.Income);
        if (MainLoop.Instance.ExpandMultiplier == -1)
        {
            cost = resource.GetCost(count);
        }
        else
        {
            cost = resource.GetCost(MainLoop.Instance.ExpandMultiplier);
        }
        if (MainLoop.Instance.ExpandMultiplier > 1)
        {
            ExpandText.text = NumberFormatter.GetDisplayFormat(cost, false, false) + " x" + MainLoop.Instance.ExpandMultiplier;
        }
        else if (count > 0 && MainLoop.Instance.ExpandMultiplier != 1)
        {
            ExpandText.text = NumberFormatter.GetDisplayFormat(cost, false, false) + " x" + count;
        }
        else
        {
            ExpandText.text = NumberFormatter.GetDisplayFormat(cost, false, false);
        }
        ExpandTextTotal.text = resource.Count.ToString();
        // The fill is progress between the last and next milestones. For example, Count 30 between
        // 25 and 50 gives 5 / 25 = 0.2.
        ExpandBar.fillAmount = (float)(resource.Count - resource.GetLastMilestone()) / (resource.GetNextMilestone() - resource.GetLastMilestone());
    }

    /// <summary>
    /// Cycle time is 1 / cycles per second. It is 0 when the rate is zero or too large, which shows
    /// 00:00:00.
    /// </summary>
    void SetTimer(float fraction)
    {
        float cycleTime = 0;
        if (resource.GetClicksPerSecond().IsSmallNumber() && resource.GetClicksPerSecond().GetSmallNumber() > 0)
        {
            cycleTime = 1 / resource.GetClicksPerSecond().GetSmallNumber();
        }

        float timeLeft = cycleTime - cycleTime * fraction;
        // Adding 0.75 before the floor rounds up any remainder above a quarter second. For
        // example, 10 s × (1 − 0.42) = 5.8 becomes 6.
        TimeSpan time = TimeSpan.FromSeconds(Mathf.Floor(timeLeft + 0.75f));

        Timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}",time.Hours, time.Minutes, time.Seconds);
    }

    public void TriggerMilestoneFX() {
        milestoneFX.time = 0;
        milestoneFX.Play();
    }

    /// <summary>
    /// The sound and particle play only when the cycle becomes hyped, not on later hype clicks. The
    /// particle appears at the pointer's screen position, nudged up by 1.2 and converted to world
    /// space.
    /// </summary>
    public void HypeNetwork()
    {
        if (HypeParticle && !IsHyped)
        {
            AudioManager.Instance.PlayClip(hypeSound);
            GameObject.Instantiate(HypeParticle, Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.up * 1.2f), Quaternion.identity);
        }
        IsHyped = true;
        if (HypeCoroutine == null)
        {
            HypeCoroutine = StartCoroutine(HypeNetworkCoroutine());
        }
        
    }

    /// <summary>
    /// Each pulse fades alpha up to 1 over one second and back over another. IsHyped is checked
    /// only after a full pulse, so the current pulse finishes before the colour resets and the
    /// handle is cleared.
    /// </summary>
    private IEnumerator HypeNetworkCoroutine()
    {
        float t = 0;
        float time = 1;
        while (IsHyped)
        {
            t = 0;
            while (t < time)
            {
                t += Time.deltaTime;
                float percent = Mathf.Clamp01(t / time);
                HypeSprite.color = Color.Lerp(hypeSpriteColor, new Color(hypeSpriteColor.r, hypeSpriteColor.g, hypeSpriteColor.b, 1), percent);
                yield return null;
            }

            t = 0;

            while (t < time)
            {
                t += Time.deltaTime;
                float percent = Mathf.Clamp01(t / time);
                HypeSprite.color = Color.Lerp(new Color(hypeSpriteColor.r, hypeSpriteColor.g, hypeSpriteColor.b, 1), hypeSpriteColor, percent);
                yield return null;
            }
        }

        HypeSprite.color = hypeSpriteColor;
        HypeCoroutine = null;
    }
}
