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

    // The listed upgrades and their buy buttons, in item order.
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
            listedUpgrades[i].IsAffordable = !listedUpgrades[i].Cost.IsGreaterThan(income);
            buyButtons[i].interactable = listedUpgrades[i].IsAffordable;
        }
    }

    /// <summary>
    /// Replaces the items with one per upgrade the current state has not bought, in data order.
    /// </summary>
    public void Rebuild()
    {
        foreach (Button button in buyButtons)
        {
            Destroy(button.transform.parent.gameObject);
        }
        listedUpgrades.Clear();
        buyButtons.Clear();

        foreach (Upgrade upgrade in MainLoop.Instance.State.IncomeEngine.GetAvailableUpgrades())
        {
            GameObject item = Instantiate(ItemTemplate, Container);
            item.name = "Upgrade" + upgrade.Index;
            item.SetActive(true);

            Transform t = item.transform;
            t.GetChild(0).GetComponent<Text>().text = upgrade.Title();
            t.GetChild(1).GetComponent<Text>().text = upgrade.Description();
            t.GetChild(2).GetComponent<Text>().text = NumberFormatter.GetDisplayFormat(upgrade.Cost, false, true);
            Button buyButton = t.GetChild(3).GetComponent<Button>();
            buyButton.onClick.AddListener(() => Buy(upgrade));

            listedUpgrades.Add(upgrade);
            buyButtons.Add(buyButton);
        }
    }

    /// <summary>
    /// Takes the cost, applies the upgrade with its toast, saves, and lists the rest.
    /// </summary>
    private void Buy(Upgrade upgrade)
    {
        if (!upgrade.IsAffordable)
        {
            return;
        }

        IncomeEngine engine = MainLoop.Instance.State.IncomeEngine;
        engine.SubtractFromIncome(upgrade.Cost);
        engine.ApplyUpgrade(upgrade);
        GameState.Save(MainLoop.Instance.State);
        Rebuild();
    }
}
