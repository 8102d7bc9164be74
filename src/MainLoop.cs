/*
 * Runs the game's frame loop and the top-bar display around a GameState. Start loads the state and
 * hands each resource to the ResourceInteraction at the same index. Update steps
 * State.IncomeEngine by the frame time, shows its income and refreshes the three booster timers.
 * The state is saved on destroy and after Prestige, which also resets the buy multiplier, the
 * managers and the upgrades view. Instance is set in Start so that scripts such as Manager and
 * ManagerManager can reach the state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

public class MainLoop : MonoBehaviour
{
    public ResourceInteraction[] ResourceInteractionScripts;
    public Text TotalIncomeText;
    public Text TotalIncomeTextPrefix;
    public Button ExpandMultiplierButton;
    /// <summary>
    /// Buy multiplier cycled by the button through 1, 10 and 100, then -1, which the button labels
    /// MAX.
    /// </summary>
    public int ExpandMultiplier { get; private set; }
    public GameState State { get; private set; }
    public UpgradesView UpgradesView;
    private int superFollowers;

    [SerializeField] private GameObject hypeBoostObject;
    [SerializeField] private GameObject speedBoostObject;
    [SerializeField] private GameObject incomeBoostObject;


    [SerializeField] private GameObject hypeBoostCounter;
    [SerializeField] private GameObject speedBoostCounter;
    [SerializeField] private GameObject incomeBoostCounter;

    [SerializeField] private Text HypeTimer;
    [SerializeField] private Text SpeedTimer;
    [SerializeField] private Text IncomeTimer;

    [SerializeField] private GameObject hypeFX;
    [SerializeField] private GameObject speedFX;
    [SerializeField] private GameObject incomeFX;

    public UpgradesButton UpgradesButton;
    public GameObject MainView;
    public SurveyPopup SurveyPopup;

    public static MainLoop Instance;

    private void Awake()
    {
        Input.multiTouchEnabled = false;

        ExpandMultiplierButton.onClick.AddListener(ExpandMultiplierClicked);
        // Registration runs only when no device token is stored yet.
        if (string.IsNullOrEmpty(API.DeviceToken))
        {
            StartCoroutine(RegisterDevice());
        }
    }

    private void Start()
    {
        ExpandMultiplier = 1;
        Instance = this;
        SetState(GameState.Load());
    }

    public IEnumerator RegisterDevice()
    {
        UnityWebRequestAsyncOperation req = API.RegisterDevice();
        // The request runs to completion before its text is read; the body is JSON whose
        // DeviceToken string is passed to API.SetDeviceToken.
        yield return req;
        string result = req.webRequest.downloadHandler.text;
        req.webRequest.Dispose();
        JToken json = JToken.Parse(result);
        string token = json.Value<string>("DeviceToken");
        API.SetDeviceToken(token);
    }

    public void SetState(GameState state)
    {
        State = state;
        // Scripts and resources are paired by index, so State.Resources needs at least as many
        // entries as ResourceInteractionScripts.
        for (var i = 0; i < ResourceInteractionScripts.Length; i++)
        {
            ResourceInteractionScripts[i].SetResource(State.Resources[i]);
        }
    }

    private void OnDestroy()
    {
        // Saving on destroy stores progress when the scene or the app closes.
        GameState.Save(State);
    }


    private void Update()
    {
        var dt = Time.deltaTime;
        // The engine advances by the real frame time, so income follows elapsed seconds rather
        // than frame count.
        State.IncomeEngine.Step(dt);
        TotalIncomeText.text = NumberFormatter.GetDisplayFormat(State.IncomeEngine.Income, true);

        string prefix = NumberFormatter.GetDisplayPrefix(State.IncomeEngine.Income);

        // The prefix label shows only while NumberFormatter returns a non-empty prefix, and
        // SetActive is called only when its state must change.
        if( String.IsNullOrEmpty(prefix) )
        {
            if(TotalIncomeTextPrefix.gameObject.activeSelf)
            {
                TotalIncomeTextPrefix.gameObject.SetActive(false);
            }
        }
        else
        {
            if(!TotalIncomeTextPrefix.gameObject.activeSelf)
            {
                TotalIncomeTextPrefix.gameObject.SetActive(true);
            }

            TotalIncomeTextPrefix.text = prefix;
        }
        

        //Set timer text from boosters
        if(hypeBoostObject.activeInHierarchy == true && (ES2.Exists("HasSeenTutorialNine") == true || TutorialManager.Instance.TutorialEnabled == false))
        {
            // Timers refresh only once the hype booster button is visible and either tutorial nine
            // has been seen or the tutorial is off.
            SetBoosterTimer();
        }
        else if(hypeBoostCounter.activeSelf == true)
        {
            // The hype counter's visibility decides whether all three booster controls are hidden.
            ToggleBoosters(false);
        }
    }

    public void ResetExpandMultiplier()
    {
        ExpandMultiplier = 1;
        ExpandMultiplierButton.GetComponentInChildren<Text>().text = "x1";
    }

    public void Prestige()
    {
        ResetExpandMultiplier();
        // The state is prestiged and saved, then passed back through SetState so that each
        // ResourceInteraction gets its reset resource.
        State.Prestige();
        GameState.Save(State);
        SetState(State);
        // ManagerManager has to sit on this same object for the manager reset.
        GetComponent<ManagerManager>().ResetManagers();
        this.UpgradesView.Rebuild();
        EventTracker.Instance.LogPrestige();
    }

    public void ExpandMultiplierClicked()
    {
        // Any value other than 1, 10, 100 or -1 leaves the multiplier unchanged.
        if (ExpandMultiplier == 1)
        {
            ExpandMultiplierButton.GetComponentInChildren<Text>().text = "x10";
            ExpandMultiplier = 10;
        }
        else if (ExpandMultiplier == 10)
        {
            ExpandMultiplierButton.GetComponentInChildren<Text>().text = "x100";
            ExpandMultiplier = 100;
        }
        else if (ExpandMultiplier == 100)
        {
            ExpandMultiplierButton.GetComponentInChildren<Text>().text = "MAX";
            ExpandMultiplier = -1;
        }
        else if (ExpandMultiplier == -1)
        {
            ExpandMultiplierButton.GetComponentInChildren<Text>().text = "x1";
            ExpandMultiplier = 1;
        }
    }

    public void TriggerBoost(BoosterType type)
    {
        // SetBoosterTimer later reads this booster's remaining Time as seconds.
        State.IncomeEngine.AddGlobalBooster(3600.0f, type, 2.0f);
    }

    private void PlayBoosterChildFX(BoosterType type)
    {
        // Activates the FX object for the type, with any type other than Hype or Speed using the
        // income FX, then restarts the particle systems on its first two children from time zero;
        // each FX object needs at least two such children.
        ParticleSystem p, p2;

        if(type == BoosterType.Hype) 
        {
            hypeFX.SetActive(true);
            p = hypeFX.transform.GetChild(0).GetComponent<ParticleSystem>();
            p2 = hypeFX.transform.GetChild(1).GetComponent<ParticleSystem>();
        } 
        else if(type == BoosterType.Speed) 
        {
            speedFX.SetActive(true);
            p = speedFX.transform.GetChild(0).GetComponent<ParticleSystem>();
            p2 = speedFX.transform.GetChild(1).GetComponent<ParticleSystem>();
        }
        else
        {
            incomeFX.SetActive(true); 
            p = incomeFX.transform.GetChild(0).GetComponent<ParticleSystem>();
            p2 = incomeFX.transform.GetChild(1).GetComponent<ParticleSystem>();
        }

        p.time = 0.0f; p.Play(); 
        p2.time = 0.0f; p2.Play(); 
    }

    private void ToggleBoosters(bool state)
    {
        // Counter, timer and button interactivity switch together for all three boosters.
        hypeBoostCounter.SetActive(state);
        hypeBoostObject.GetComponent<Button>().interactable = state;
        HypeTimer.gameObject.SetActive(state);

        speedBoostCounter.SetActive(state);
        speedBoostObject.GetComponent<Button>().interactable = state;
        SpeedTimer.gameObject.SetActive(state);

        incomeBoostCounter.SetActive(state);
        incomeBoostObject.GetComponent<Button>().interactable = state;
        IncomeTimer.gameObject.SetActive(state);
    }

    private void SetBoosterTimer()
    {
        // Every timer starts at 00:00:00 with all controls enabled; the loop below then overwrites
        // the text and locks controls for running boosters.
        HypeTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
        SpeedTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
        IncomeTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);

        bool hypeBoostToggle = false;
        bool speedBoostToggle = false;
        bool incomeBoostToggle = false;

        ToggleBoosters(true);

        for(int i = 0; i < State.IncomeEngine.Boosters.Count; i++)
        {
            Booster booster = State.IncomeEngine.Boosters[i];
            
            if(booster.Time > 0.0f)
            {
                // Remaining seconds show as hours, minutes and seconds, so 5400 shows 01:30:00;
                // the days part is left out, so 90000 shows 01:00:00.
                TimeSpan time = TimeSpan.FromSeconds(booster.Time);

                // If several boosters share a type, the last one in the list sets the text.
                if(booster.Type == BoosterType.Hype)
                {
                    HypeTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
                    hypeBoostToggle = true;

                    // When the hours part is 2, as with 7500 seconds shown as 02:05:00, the
                    // counter is hidden and the button can't be pressed.
                    if(time.Hours == 2)
                    {
                        hypeBoostCounter.SetActive(false);
                        hypeBoostObject.GetComponent<Button>().interactable = false;
                    }
                } 
                else if(booster.Type == BoosterType.Speed) 
                {
                    SpeedTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
                    speedBoostToggle = true;
                    
                    if(time.Hours == 2)
                    {
                        speedBoostCounter.SetActive(false);
                        speedBoostObject.GetComponent<Button>().interactable = false;
                    }
                }
                else if(booster.Type == BoosterType.Income)
                {
                    IncomeTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
                    incomeBoostToggle = true;

                    if(time.Hours == 2)
                    {
                        incomeBoostCounter.SetActive(false);
                        incomeBoostObject.GetComponent<Button>().interactable = false;
                    }
                }
            }
        }

        // FX
        hypeFX.SetActive(hypeBoostToggle);
        // Each FX object shows only while a booster of its type has time left.
        speedFX.SetActive(speedBoostToggle);
        incomeFX.SetActive(incomeBoostToggle);
        
        // Boosters
        hypeBoostObject.GetComponent<Animator>().SetBool("Active", hypeBoostToggle);
        // The Animator's Active flag follows the same per-type result as the FX.
        speedBoostObject.GetComponent<Animator>().SetBool("Active", speedBoostToggle);
        incomeBoostObject.GetComponent<Animator>().SetBool("Active", incomeBoostToggle);
    }
}
