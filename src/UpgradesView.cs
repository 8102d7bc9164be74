using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the upgrades not bought yet, one item per upgrade made from ItemTemplate, and buys them.
/// The template's children in order: title, description and price Texts, then the buy Button.
/// </summary>
public class UpgradesView : MonoBehaviour
{
    // The parent of the items, carrying a VerticalLayoutGroup and a LayoutGroupDisabler.
    public Transform Container;
    // An inactive item carrying LayoutItem, so each copy resets the layout when added or removed.
    public GameObject ItemTemplate;

    private List<GameObject> items = new List<GameObject>();
    // Upgrades and buy buttons in item order.
    private List<Upgrade> listedUpgrades = new List<Upgrade>();
    private List<Button> buyButtons = new List<Button>();

    void Start()
    {
        Rebuild();
    }

    /// <summary>
    /// Keeps each listed upgrade's IsAffordable flag and its buy button in step with the income.
    /// </summary>
    void Update()
    {
        BigNum income = MainLoop.Instance.State.IncomeEngine.Income;
        for (int i = 0; i < listedUpgrades.Count; i++)
        {
            Upgrade upgrade = listedUpgrades[i];
            upgrade.IsAffordable = income.IsGreaterThan(upgrade.Cost) || income.IsEqualTo(upgrade.Cost);
            if (buyButtons[i].interactable != upgrade.IsAffordable)
            {
                buyButtons[i].interactable = upgrade.IsAffordable;
            }
        }
    }

    /// <summary>
    /// Replaces the items with one per upgrade the current state has not bought, in data order.
    /// </summary>
    public void Rebuild()
    {
        foreach (GameObject item in items)
        {
            Destroy(item);
        }
        items.Clear();
        listedUpgrades.Clear();
        buyButtons.Clear();

        BigNum income = MainLoop.Instance.State.IncomeEngine.Income;
        foreach (Upgrade upgrade in MainLoop.Instance.State.IncomeEngine.GetAvailableUpgrades())
        {
            upgrade.IsAffordable = income.IsGreaterThan(upgrade.Cost) || income.IsEqualTo(upgrade.Cost);
            AddItem(upgrade);
        }
    }

    private void AddItem(Upgrade upgrade)
    {
        GameObject item = Instantiate(ItemTemplate, Container);
        item.name = "Upgrade" + upgrade.Index;
        item.SetActive(true);

        Transform t = item.transform;
        t.GetChild(0).GetComponent<Text>().text = upgrade.Title();
        t.GetChild(1).GetComponent<Text>().text = upgrade.Description();
        t.GetChild(2).GetComponent<Text>().text = NumberFormatter.GetDisplayFormat(upgrade.Cost, false, true);

        Button buyButton = t.GetChild(3).GetComponent<Button>();
        buyButton.interactable = upgrade.IsAffordable;
        buyButton.onClick.AddListener(() => Buy(upgrade));

        items.Add(item);
        listedUpgrades.Add(upgrade);
        buyButtons.Add(buyButton);
    }

    /// <summary>
    /// Affordability is checked against the income at the click, not the flag from the last frame.
    /// The state is saved before the list is rebuilt without the bought upgrade.
    /// </summary>
    private void Buy(Upgrade upgrade)
    {
        IncomeEngine engine = MainLoop.Instance.State.IncomeEngine;
        if (upgrade.Cost.IsGreaterThan(engine.Income))
        {
            return;
        }

        engine.SubtractFromIncome(upgrade.Cost);
        engine.ApplyUpgrade(upgrade);
        GameState.Save(MainLoop.Instance.State);
        Rebuild();
    }
}
