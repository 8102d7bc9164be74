// Does the host's part that a Unity scene does: builds, under an inactive root, the objects and
// components the game's scripts expect, sets their fields, hooks the buttons to the handlers a
// scene would, and hands the root to the engine stand-in's player loop. Sprites, materials and
// audio clips are blank placeholders.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Scene.Build runs to the end first, so the whole hierarchy and every field exist before
    /// PlayerLoop.Run receives the root and the console reader.
    /// </summary>
    public static void Main(string[] args)
    {
        Console.WriteLine("Type a command a line: click PATH, toggle PATH on|off, pick PATH INDEX, key KEY, wait SECONDS, pause, resume, screen, quit.");
        PlayerLoop.Run(Scene.Build(), Console.In);
    }
}

/// <summary>
/// Builds the scene tree with small helpers. Make parents each new object, Add wraps AddComponent,
/// and Label, Button and Switch add a child Text. Set writes fields by reflection, so it can reach
/// ones the scripts do not expose.
/// </summary>
public static class Scene
{
    /// <summary>
    /// One material shared by every GrayscaleElement in the scene, for the networks, the managers
    /// and the booster buttons.
    /// </summary>
    private static readonly Material Grayscale = new Material("Grayscale");
    /// <summary>
    /// The linear 0-to-1 curve that Element gives to every panel.
    /// </summary>
    private static readonly AnimationCurve Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    /// <summary>
    /// Rises from 0 to 1 at the half and falls back to 0. It is used by the total's CounterAnimator
    /// and by the ButtonAnimators.
    /// </summary>
    private static readonly AnimationCurve Pulse = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));

    /// <summary>
    /// The scene's root, inactive until the player loop loads it. Objects come in the order their
    /// Awake and Start need: the singletons, then MainLoop, then the canvas.
    /// </summary>
    public static GameObject Build()
    {
        // Created first, so that every later object can be parented under it.
        var root = new GameObject("Scene");
        // Kept inactive while it is filled in, so the fields below are all set before the player
        // loop loads it.
        root.SetActive(false);
        Add<Camera>(Make("Main Camera", root.transform));
        Add<EventTracker>(Make("EventTracker", root.transform));
        // The music clip is sixty seconds long. The speaker is a child object, so it moves and is
        // destroyed with the AudioManager.
        var audio = Add<AudioManager>(Make("AudioManager", root.transform));
        Set(audio, "musicClip", Clip("music", 60));
        audio.MusicSpeaker = Add<AudioSource>(Make("MusicSpeaker", audio.transform));
        var ads = Add<AdManager>(Make("AdManager", root.transform));
        var tutorials = Add<TutorialManager>(Make("TutorialManager", root.transform));
        var mainLoop = Add<MainLoop>(Make("MainLoop", root.transform));
        // ManagerManager shares MainLoop's GameObject instead of getting its own.
        var managers = Add<ManagerManager>(mainLoop.gameObject);
        // The ambience object carries both its AudioSource and EnvironmentalSound on the same
        // GameObject.
        var ambience = Make("Ambience", mainLoop.transform);
        Add<AudioSource>(ambience);
        Add<EnvironmentalSound>(ambience);

        var canvas = Make("Canvas", root.transform);
        Add<Canvas>(canvas);
        // The AnimationManager lives on the canvas, and every Panel below is handed this same
        // instance.
        var anim = Add<AnimationManager>(canvas);
        var prefabs = Make("Prefabs", root.transform);
        // The particle objects sit under this inactive parent, so they stay hidden. Each of the
        // six networks is given these same two objects, not copies.
        prefabs.SetActive(false);
        var hypeParticle = Make("HypeParticle", prefabs.transform);
        Add<ParticleSystem>(hypeParticle);
        Add<RotateAround>(hypeParticle);
        var completionParticle = Make("CompletionParticle", prefabs.transform);
        Add<ParticleSystem>(completionParticle);

        // The main view: the total, the buy multiplier, the six networks and the boosters.
        var mainView = Panel("MainView", canvas, anim, AnimationElement.AnimationType.FADE, true, false);
        // The main view is the only panel built with active set to true, and it is named here as
        // the element already open.
        anim.activeElement = mainView;
        mainLoop.MainView = mainView.gameObject;
        // Starts at "0" until MainLoop writes the total.
        mainLoop.TotalIncomeText = Label("Total", mainView.transform, "0");
        Add<CounterAnimator>(mainLoop.TotalIncomeText.gameObject).Curve = Pulse;
        mainLoop.TotalIncomeTextPrefix = Label("TotalPrefix", mainView.transform);
        mainLoop.ExpandMultiplierButton = Button("ExpandMultiplier", mainView.transform, "x1");
        Add<LargeButton>(mainLoop.ExpandMultiplierButton.gameObject);
        // The network's id matches its array index, so ResourceInteractionScripts[3] is
        // "Network3".
        mainLoop.ResourceInteractionScripts = new ResourceInteraction[6];
        for (int i = 0; i < 6; i++)
        {
            mainLoop.ResourceInteractionScripts[i] = Network(i, mainView.transform, hypeParticle, completionParticle);
        }
        var boosters = Make("Boosters", mainView.transform);
        var boosterManager = Add<BoosterManager>(boosters);
        // The TutorialManager calls GrayscaleBoosters on this manager when it shows the booster
        // prompt.
        tutorials.BoosterManager = boosterManager;

        // The navigation bar; the managers button carries the new-manager flag.
        var nav = Make("NavBar", canvas.transform);
        Button("HomeButton", nav.transform, "Home", () => anim.OpenElement(mainView));
        var managersView = Panel("ManagersView", canvas, anim, AnimationElement.AnimationType.SLIDE, false, false);
        managersView.Direction = AnimationElement.SlideDirection.LEFT;
        // Listeners run in the order given: the view opens first, then the new-manager flag is
        // cleared.
        var managersButton = Button("ManagersButton", nav.transform, "Managers", () => anim.OpenElement(managersView), () => managers.ToggleNewManagerFlag(false));
        // The flag is a child label of the managers button and starts hidden.
        managers.NewManagerFlag = Label("NewManagerFlag", managersButton.transform, "New!").gameObject;
        managers.NewManagerFlag.SetActive(false);
        var upgradesView = Panel("UpgradesView", canvas, anim, AnimationElement.AnimationType.SLIDE, false, false);
        var upgradesButton = Button("UpgradesButton", nav.transform, "Upgrades", () => anim.OpenElement(upgradesView));
        mainLoop.UpgradesButton = Add<UpgradesButton>(upgradesButton.gameObject);
        // The interstitial trigger sits on the same button as UpgradesButton, with a frequency of
        // 3 and the placement name "Upgrades".
        var interstitial = Add<InterstitialTrigger>(upgradesButton.gameObject);
        interstitial.TriggerFrequency = 3;
        interstitial.InterstitialPlacementName = "Upgrades";
        var settingsView = Panel("SettingsView", canvas, anim, AnimationElement.AnimationType.SLIDE, false, false);
        settingsView.Direction = AnimationElement.SlideDirection.BOTTOM;
        Button("SettingsButton", nav.transform, "Settings", () => anim.OpenElement(settingsView));
        var prestigePopup = Panel("PrestigePopup", canvas, anim, AnimationElement.AnimationType.SCALE, false, true);
        Button("PrestigeButton", nav.transform, "Prestige", () => anim.OpenElement(prestigePopup));
        // Runs after the five nav buttons exist, so each one gets its sound and animator.
        // includeInactive is true because the whole tree is still under the inactive root; as in
        // Unity, false would skip every button.
        foreach (var button in nav.GetComponentsInChildren<Button>(true))
        {
            var click = Add<ButtonClick>(button.gameObject);
            Set(click, "buttonSound", Clip("button", 0.1f));
            // Added after the handlers passed to Button, so the click sound plays after the view
            // opens.
            button.onClick.AddListener(click.PlayButtonSound);
            Add<ButtonAnimator>(button.gameObject).Curve = Pulse;
        }

        // Six managers with rising prices, in a scrolling list.
        var list = Make("Scroll", managersView.transform);
        Add<ScrollRect>(list);
        managers.Managers = new Manager[6];
        // Indexed by manager id. For example, Manager3 costs 400000.
        int[] hireCosts = { 100, 2500, 30000, 400000, 5000000, 60000000 };
        for (int i = 0; i < 6; i++)
        {
            var go = Make("Manager" + i, list.transform);
            var manager = Add<Manager>(go);
            // Set is used for these fields because the Manager script may keep them non-public. A
            // wrong name makes Set throw.
            Set(Add<GrayscaleElement>(go), "GrayscaleMaterial", Grayscale);
            manager.ManagerId = i;
            Set(manager, "HireCost", hireCosts[i]);
            Label("Name", go.transform, "Manager for network " + i);
            Button("Hire", go.transform, "Hire", manager.HireButtonClick);
            var price = Make("Price", go.transform);
            Set(manager, "priceObject", price);
            Set(manager, "PriceText", Label("PriceText", price.transform));
            // The confirmation starts hidden, alongside the Hire button.
            var confirm = Label("PurchaseConfirm", go.transform, "Hired").gameObject;
            confirm.SetActive(false);
            Set(manager, "PurchaseConfirm", confirm);
            managers.Managers[i] = manager;
        }

        // The upgrades list, built from its template item.
        var upgrades = Add<UpgradesView>(upgradesView.gameObject);
        mainLoop.UpgradesView = upgrades;
        var content = Make("List", upgradesView.transform);
        Add<VerticalLayoutGroup>(content);
        Add<ContentSizeFitter>(content);
        Add<LayoutGroupDisabler>(content);
        upgrades.Container = content.transform;
        // The template is a sibling of the List, not inside it, and stays inactive. UpgradesView
        // copies it into Container and activates each copy.
        var template = Make("ItemTemplate", upgradesView.transform);
        template.SetActive(false);
        Add<LayoutItem>(template);
        // These three Labels and then the Buy button must stay in this order. UpgradesView.Rebuild
        // reads children 0 to 3 as title, description, price and button. The button's own Label is
        // its child, so it does not shift these indices.
        Label("Title", template.transform);
        Label("Description", template.transform);
        Label("Price", template.transform);
        Button("Buy", template.transform, "Buy");
        upgrades.ItemTemplate = template;

        // Settings: four switches, the language list and the hidden debug tools.
        var settings = Add<Settings>(settingsView.gameObject);
        settings.EffectsToggle = Switch("Effects", settingsView.transform);
        settings.MusicToggle = Switch("Music", settingsView.transform);
        settings.NotificationsToggle = Switch("Notifications", settingsView.transform);
        settings.AdsToggle = Switch("Ads", settingsView.transform);
        settings.LanguageDropdown = Add<Dropdown>(Make("Language", settingsView.transform));
        settings.DebugTools = Make("DebugTools", settingsView.transform);
        Add<DebugTools>(settings.DebugTools);

        // Prestige: the super followers owned and those a prestige would add.
        var prestige = Add<PrestigePopup>(prestigePopup.gameObject);
        prestige.CurrentSuperFollowers = Label("Current", prestigePopup.transform);
        prestige.CurrentSuperFollowersSuffix = Label("CurrentSuffix", prestigePopup.transform);
        prestige.AccumulatedSuperFollowers = Label("Gained", prestigePopup.transform);
        prestige.AccumulatedSuperFollowersSuffix = Label("GainedSuffix", prestigePopup.transform);
        // Prestige runs before the popup closes, because listeners fire in the order they were
        // added.
        Button("Confirm", prestigePopup.transform, "Prestige", mainLoop.Prestige, () => anim.CloseOverlayElement(prestigePopup));
        Button("Close", prestigePopup.transform, "Close", () => anim.CloseOverlayElement(prestigePopup));

        // One booster popup serves the three boosters.
        var boosterPopupElement = Panel("BoosterPopup", canvas, anim, AnimationElement.AnimationType.SCALE, false, true);
        var boosterPopup = Add<BoosterPopup>(boosterPopupElement.gameObject);
        var reward = Add<BoosterRewardPopup>(boosterPopupElement.gameObject);
        boosterPopup.Header = Label("Header", boosterPopupElement.transform);
        boosterPopup.InfoText = Label("Info", boosterPopupElement.transform, "Watch an ad to run this booster for an hour.");
        boosterPopup.NetworksGroup = Make("Networks", boosterPopupElement.transform);
        // Seven icons: indices 0 to 5 are the networks and index 6 is "AllNetworksIcon".
        boosterPopup.Networks = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            boosterPopup.Networks[i] = Add<Image>(Make(i < 6 ? "Network" + i + "Icon" : "AllNetworksIcon", boosterPopup.NetworksGroup.transform)).gameObject;
        }
        boosterPopup.HypeObject = Add<Image>(Make("HypeIcon", boosterPopupElement.transform)).gameObject;
        // The hype icon starts hidden.
        boosterPopup.HypeObject.SetActive(false);
        reward.WatchAdButton = Button("WatchAd", boosterPopupElement.transform, "Watch ad", reward.OnWatchAdClicked, () => anim.CloseOverlayElement(boosterPopupElement));
        Button("Close", boosterPopupElement.transform, "Close", () => anim.CloseOverlayElement(boosterPopupElement));
        var boosterButtons = new Button[3];
        string[] names = { "Hype", "Speed", "Income" };
        // These arrays run in parallel with names. Index 0 pairs the "Hype" button with
        // HypeBooster and OnHypeBoosterSelected, and index 2 pairs "Income" with MultiplyBooster
        // and OnMultiplierBoosterSelected.
        UnityAction[] fill = { boosterPopup.HypeBooster, boosterPopup.SpeedBooster, boosterPopup.MultiplyBooster };
        UnityAction[] select = { reward.OnHypeBoosterSelected, reward.OnTimerBoosterSelected, reward.OnMultiplierBoosterSelected };
        for (int i = 0; i < 3; i++)
        {
            // For each booster the popup is filled first, then the reward learns which booster was
            // chosen, and only then does the popup open.
            var button = Button(names[i] + "Booster", boosters.transform, names[i], fill[i], select[i], () => anim.OpenElement(boosterPopupElement));
            Add<Animator>(button.gameObject);
            Set(Add<GrayscaleElement>(button.gameObject), "GrayscaleMaterial", Grayscale);
            boosterButtons[i] = button;
            // The field names are built from the booster name. For "Hype" they are
            // hypeBoostObject, hypeBoostCounter, HypeTimer and hypeFX. MainLoop needs a field with
            // each of these exact names, or Set throws.
            string field = names[i].ToLower();
            Set(mainLoop, field + "BoostObject", button.gameObject);
            Set(mainLoop, field + "BoostCounter", Label("Counter", button.transform, "x2").gameObject);
            Set(mainLoop, names[i] + "Timer", Label("Timer", button.transform, "00:00:00"));
            // The FX object holds two particle children and rotates with RotateAround.
            var fx = Make("FX", button.transform);
            Add<ParticleSystem>(Make("Particles0", fx.transform));
            Add<ParticleSystem>(Make("Particles1", fx.transform));
            Add<RotateAround>(fx);
            Set(mainLoop, field + "FX", fx);
        }
        // The array is in Hype, Speed, Income order, matching names.
        Set(boosterManager, "Boosters", boosterButtons);

        // Offline earnings.
        var resumeElement = Panel("ResumeRewardPopup", canvas, anim, AnimationElement.AnimationType.SCALE, false, true);
        var resume = Add<ResumeRewardPopup>(resumeElement.gameObject);
        resume.AnimManager = anim;
        resume.TimeOffline = Label("TimeOffline", resumeElement.transform);
        resume.Earnings = Label("Earnings", resumeElement.transform);
        resume.EarningsSuffix = Label("EarningsSuffix", resumeElement.transform);
        // The ad handler runs before the popup closes; Continue below follows the same order.
        resume.WatchAdButton = Button("WatchAd", resumeElement.transform, "Watch ad", resume.OnWatchAdClicked, () => anim.CloseOverlayElement(resumeElement));
        Button("Continue", resumeElement.transform, "Continue", resume.OnContinueClicked, () => anim.CloseOverlayElement(resumeElement));

        // The survey: three questions of three answers, then the end marker.
        var surveyElement = Panel("SurveyPopup", canvas, anim, AnimationElement.AnimationType.SCALE, false, true);
        var survey = Add<SurveyPopup>(surveyElement.gameObject);
        survey.AnimManager = anim;
        survey.Container = Make("Container", surveyElement.transform).transform;
        for (int q = 0; q < 3; q++)
        {
            var question = Make("Question" + q, survey.Container);
            // The three answer toggles share this group.
            var group = Add<ToggleGroup>(question);
            for (int a = 0; a < 3; a++)
            {
                var toggle = Add<Toggle>(Make("Answer" + a, question.transform));
                toggle.group = group;
                // Each answer label's Parent is the question object, not the toggle it sits under.
                Add<SurveyQuestionAlternative>(Label("Label", toggle.transform).gameObject).Parent = question.transform;
            }
            // The children of a question come in this order: Answer0 to Answer2, then Text, Prefix
            // and Suffix.
            Add<SurveyQuestionText>(Label("Text", question.transform).gameObject).Parent = question.transform;
            Add<SurveyQuestionPrefix>(Label("Prefix", question.transform).gameObject).Parent = question.transform;
            Add<SurveyQuestionSuffix>(Label("Suffix", question.transform).gameObject).Parent = question.transform;
        }
        // An empty "End" object is made after the three questions, so it is the last child of
        // Container.
        Make("End", survey.Container);
        Button("Submit", surveyElement.transform, "Submit", survey.OnSubmit);
        mainLoop.SurveyPopup = survey;

        // Ad consent.
        var consent = Add<UserConsent>(Make("UserConsent", canvas.transform));
        // This needs the object to already carry an AnimationElement once UserConsent is added.
        // Otherwise GetComponent gives null and Element throws.
        Element(consent.GetComponent<AnimationElement>(), AnimationElement.AnimationType.FADE, false, true);
        consent.AnimManager = anim;
        ads.UserConsentPopup = consent;
        consent.AskConsentView = Label("Ask", consent.transform, "May we show ads picked for you?").gameObject;
        Button("Accept", consent.AskConsentView.transform, "Yes", consent.OnUserGaveConsent);
        Button("Decline", consent.AskConsentView.transform, "No", consent.OnUserDeclinedConsent);
        consent.GaveConsentView = Label("Gave", consent.transform, "Thank you.").gameObject;
        consent.DeclinedConsentView = Label("Declined", consent.transform, "You will see ads that are not picked for you.").gameObject;
        // Both result views start hidden, and each gets an OK button that closes the consent
        // overlay.
        foreach (var view in new[] { consent.GaveConsentView, consent.DeclinedConsentView })
        {
            view.SetActive(false);
            Button("Close", view.transform, "OK", () => anim.CloseOverlayElement(consent.GetComponent<AnimationElement>()));
        }

        // The toast closes by itself after its stay time.
        var toastElement = Panel("Toast", canvas, anim, AnimationElement.AnimationType.FADE, false, true);
        // The toast is set to close by itself, and the AnimationManager holds it as its toast
        // element.
        toastElement.AutoClose = true;
        anim.ToastElement = toastElement;
        var toast = Add<ToastNotification>(toastElement.gameObject);
        toast.Icon = Add<Image>(Make("Icon", toastElement.transform));
        toast.IconBG = Add<Image>(Make("IconBG", toastElement.transform));
        toast.Title = Label("Title", toastElement.transform);
        toast.Body = Label("Body", toastElement.transform);
        // Every public Sprite field of ToastNotification gets a new Sprite named after that field.
        // Fields of other types are left untouched.
        foreach (var field in typeof(ToastNotification).GetFields())
        {
            if (field.FieldType == typeof(Sprite)) field.SetValue(toast, new Sprite { name = field.Name });
        }
        // A half-second clip for the toast's sound.
        Set(toast, "notificationSound", Clip("toast", 0.5f));

        // The ten tutorial prompts, each a button that hides it.
        tutorials.AnimManager = anim;
        tutorials.Tutorials = new GameObject[10];
        // The prompt's index is its position in this array, which is the number the callers pass
        // to ShowTutorial. Prompt 1 has empty text.
        string[] prompts = { "Tap the network to post.", "", "You got your first likes!", "Expand the network to earn more.", "Unlock a second network.",
            "Tap again while it runs to hype it.", "A manager is ready to hire.", "Hire the manager.", "Go back to your networks.", "Boosters are ready: watch an ad to run one." };
        var prompt = Make("Tutorials", canvas.transform);
        for (int i = 0; i < 10; i++)
        {
            // Each prompt is its own button, calls HideTutorial, and starts hidden.
            tutorials.Tutorials[i] = Button("Tutorial" + i, prompt.transform, prompts[i], tutorials.HideTutorial).gameObject;
            tutorials.Tutorials[i].SetActive(false);
        }
        return root;
    }

    /// <summary>
    /// A network: its buttons, bars, texts, locked frame, effects and sounds.
    /// </summary>
    private static ResourceInteraction Network(int id, Transform parent, GameObject hypeParticle, GameObject completionParticle)
    {
        var go = Make("Network" + id, parent);
        var network = Add<ResourceInteraction>(go);
        Set(Add<GrayscaleElement>(go), "GrayscaleMaterial", Grayscale);
        Set(network, "IconHolder", Add<Image>(Make("Icon", go.transform)).gameObject);
        // Both the Trigger and the Frame button call TriggerClick, so a tap on either posts.
        var trigger = Button("Trigger", go.transform, "Post", network.TriggerClick);
        Add<ButtonAnimator>(trigger.gameObject).Curve = Pulse;
        Set(network, "Trigger", trigger);
        Set(network, "FrameBGButton", Button("Frame", go.transform, "", network.TriggerClick));
        Set(network, "ProgressBar", Add<Image>(Make("ProgressBar", go.transform)));
        Set(network, "HypeSprite", Add<Image>(Make("HypeSprite", go.transform)));
        Set(network, "BubblePattern", Add<RawImage>(Make("BubblePattern", go.transform)));
        foreach (var text in new[] { "Income", "IncomeBackground", "Timer" })
        {
            Set(network, text, Label(text, go.transform));
        }
        // The Expand button and the BuyableButton below both call ExpandClick.
        var expand = Button("Expand", go.transform, "", network.ExpandClick);
        Set(network, "Expand", expand);
        // The first Text found is the button's own Label, which Button made before the "Count"
        // label below; depth-first search reaches it first. includeInactive is needed because the
        // tree is still inactive.
        Set(network, "ExpandText", expand.GetComponentInChildren<Text>(true));
        Set(network, "ExpandTextTotal", Label("Count", expand.transform));
        Set(network, "ExpandBar", Add<Image>(Make("ExpandBar", expand.transform)));
        // The transform of an empty child object is stored as the spot for the completion
        // particle.
        Set(network, "CompletionParticlePosition", Make("ParticlePosition", go.transform).transform);
        Set(network, "CompletionParticle", completionParticle);
        Set(network, "HypeParticle", hypeParticle);
        Set(network, "milestoneFX", Add<ParticleSystem>(Make("MilestoneFX", go.transform)));
        // The locked frames show only while the network has no units (SetResource turns them on).
        var buyable = Make("BuyableItemFrame", go.transform);
        buyable.SetActive(false);
        Set(network, "BuyableItemFrame", buyable);
        Set(network, "BuyableCostText", Label("Price", buyable.transform));
        Set(network, "BuyableButton", Button("BuyableButton", buyable.transform, "Unlock", network.ExpandClick));
        var locked = Label("LockedItemFrame", go.transform, "Locked").gameObject;
        locked.SetActive(false);
        Set(network, "LockedItemFrame", locked);
        Set(network, "clickSound", Clip("click", 0.1f));
        Set(network, "hypeSound", Clip("hype", 0.3f));
        // Two expand sounds, each 0.2 seconds long.
        Set(network, "expandSound", new[] { Clip("expand0", 0.2f), Clip("expand1", 0.2f) });
        return network;
    }

    /// <summary>
    /// Adds an AnimationElement on a new child of the canvas and configures it with Element.
    /// </summary>
    private static AnimationElement Panel(string name, GameObject canvas, AnimationManager anim, AnimationElement.AnimationType type, bool active, bool overlay)
    {
        var element = Add<AnimationElement>(Make(name, canvas.transform));
        return Element(element, type, active, overlay);
    }

    private static AnimationElement Element(AnimationElement element, AnimationElement.AnimationType type, bool active, bool overlay)
    {
        element.InAnimation = type;
        element.OutAnimation = type;
        // Every panel starts with slide direction RIGHT. The managers panel is changed to LEFT and
        // the settings panel to BOTTOM after Panel returns, so those later settings win.
        element.Direction = AnimationElement.SlideDirection.RIGHT;
        element.Curve = Curve;
        element.IsActive = active;
        element.IsOverlay = overlay;
        // All panels are sized 1080 by 1920. This needs a RectTransform on the object, or
        // GetComponent gives null here.
        element.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        return element;
    }

    private static GameObject Make(string name, Transform parent)
    {
        var go = new GameObject(name);
        // With worldPositionStays set to false, the object keeps its local position, rotation and
        // scale under the new parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    private static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    private static Text Label(string name, Transform parent, string text = "")
    {
        var label = Add<Text>(Make(name, parent));
        label.text = text;
        return label;
    }

    /// <summary>
    /// The handlers are added in the order passed, which is the order a click runs them. With none,
    /// the button does nothing until listeners are added later, as the nav loop does.
    /// </summary>
    private static Button Button(string name, Transform parent, string label, params UnityAction[] handlers)
    {
        var button = Add<Button>(Make(name, parent));
        Label("Label", button.transform, label);
        foreach (var handler in handlers) button.onClick.AddListener(handler);
        return button;
    }

    private static Switch Switch(string name, Transform parent)
    {
        var toggle = Add<Switch>(Make(name, parent));
        Label("Label", toggle.transform, name);
        return toggle;
    }

    private static AudioClip Clip(string name, float seconds)
    {
        // A mono clip at 44100 samples per second that is not streamed. The sample count is
        // truncated: 0.1 seconds gives 4410 samples and 60 seconds gives 2646000.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    // Sets a field as the inspector would, private [SerializeField] ones too.
    private static void Set(object target, string field, object value)
    {
        // GetField returns null for an unknown name, so SetValue then throws
        // NullReferenceException. It also misses private fields declared only in a base class, and
        // the value must fit the field's type.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
