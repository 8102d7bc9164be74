/*
 * Fills a booster info popup for one of three booster types by setting the header text, boostType
 * and which icon is visible. The hype variant shows HypeObject. The timer and multiplier variants
 * instead show the network group with one icon chosen by itemType. itemType must be set before
 * SpeedBooster or MultiplyBooster is called for the shown icon to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterPopup : MonoBehaviour
{
    public Text Header;
    public Text InfoText;
    public GameObject NetworksGroup;
    /// <summary>
    /// Icons are indexed in the order the switches use: 0 Twitter, 1 Facebook, 2 Snapchat, 3
    /// Instagram, 4 Tumblr, 5 YouTube, 6 all networks. The array therefore needs at least seven
    /// entries.
    /// </summary>
    public GameObject[] Networks;
    public GameObject HypeObject;
    public BoosterType boostType;

    /// <summary>
    /// Hidden from the Inspector and defaults to ALLNETWORKS, which shows icon 6.
    /// </summary>
    [HideInInspector]
    public BonusFeedItem itemType = BonusFeedItem.ALLNETWORKS;

    public void HypeBooster()
    {
        Header.text = TextResource.GetString("booster.popup.body.hype");
        NetworksGroup.SetActive(false);
        HypeObject.SetActive(true);
        boostType = BoosterType.Hype;
    }

    public void SpeedBooster()
    {
        Header.text = TextResource.GetString("booster.popup.body.timer");
        NetworksGroup.SetActive(true);
        HypeObject.SetActive(false);
        boostType = BoosterType.Speed;
        // All icons are switched off first, so only the one matching itemType is visible; an
        // itemType the switch does not list leaves no icon shown.
        DisableNetworks();
        switch (itemType)
        {
            case BonusFeedItem.TWITTER:
                Networks[0].SetActive(true);
                break;
            case BonusFeedItem.FACEBOOK:
                Networks[1].SetActive(true);
                break;
            case BonusFeedItem.SNAPCHAT:
                Networks[2].SetActive(true);
                break;
            case BonusFeedItem.INSTAGRAM:
                Networks[3].SetActive(true);
                break;
            case BonusFeedItem.TUMBLR:
                Networks[4].SetActive(true);
                break;
            case BonusFeedItem.YOUTUBE:
                Networks[5].SetActive(true);
                break;
            case BonusFeedItem.ALLNETWORKS:
                Networks[6].SetActive(true);
                break;
        }
    }

    public void MultiplyBooster()
    {
        Header.text = TextResource.GetString("booster.popup.body.multiplier");
        NetworksGroup.SetActive(true);
        HypeObject.SetActive(false);
        boostType = BoosterType.Income;
        // Selects the icon the same way as SpeedBooster and differs only in the header text and
        // the Income boost type.
        DisableNetworks();
        switch (itemType)
        {
            case BonusFeedItem.TWITTER:
                Networks[0].SetActive(true);
                break;
            case BonusFeedItem.FACEBOOK:
                Networks[1].SetActive(true);
                break;
            case BonusFeedItem.SNAPCHAT:
                Networks[2].SetActive(true);
                break;
            case BonusFeedItem.INSTAGRAM:
                Networks[3].SetActive(true);
                break;
            case BonusFeedItem.TUMBLR:
                Networks[4].SetActive(true);
                break;
            case BonusFeedItem.YOUTUBE:
                Networks[5].SetActive(true);
                break;
            case BonusFeedItem.ALLNETWORKS:
                Networks[6].SetActive(true);
                break;
        }
    }

    public void DisableNetworks()
    {
        for (int i = 0; i < Networks.Length; i++)
        {
            Networks[i].SetActive(false);
        }
    }

    void OnDisable()
    {
    }
}
