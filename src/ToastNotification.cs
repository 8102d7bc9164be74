/*
 * Fills a toast with the icon and background sprite for a network, a title and a body, and plays a
 * notification sound when AudioManager and a clip are both present. Setup picks the sprite pair by
 * switching on the BonusFeedItem value. IsOpen reports whether the body text is active in the
 * hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToastNotification : MonoBehaviour 
{
    /// <summary>
    /// One icon and one background per network, with Setup choosing the pair that matches the
    /// BonusFeedItem.
    /// </summary>
    [Header("Icons")]
    public Sprite InstagramIcon;
    public Sprite FacebookIcon;
    public Sprite TwitterIcon;
    public Sprite SnapchatIcon;
    public Sprite YoutubeIcon;
    public Sprite TumblrIcon;
    public Sprite AllNetworksIcon;

    [Header("Icon Backgrounds")]
    public Sprite InstagramIconBG;
    public Sprite FacebookIconBG;
    public Sprite TwitterIconBG;
    public Sprite SnapchatIconBG;
    public Sprite YoutubeIconBG;
    public Sprite TumblrIconBG;
    public Sprite AllNetworksIconBG;

    public Image Icon;
    public Image IconBG;
    public Text Title;
    public Text Body;

    /// <summary>
    /// Serialized so it can be assigned in the inspector while staying private.
    /// </summary>
    [SerializeField]
    private AudioClip notificationSound;

    public void Setup(BonusFeedItem itemType, string title, string description)
    {
        // Sprites change only for a named member; any other value keeps the sprites the toast
        // already had.
        switch(itemType)
        {
            case BonusFeedItem.INSTAGRAM:
                Icon.sprite = InstagramIcon;
                IconBG.sprite = InstagramIconBG;
                break;
            case BonusFeedItem.FACEBOOK:
                Icon.sprite = FacebookIcon;
                IconBG.sprite = FacebookIconBG;
                break;
            case BonusFeedItem.TWITTER:
                Icon.sprite = TwitterIcon;
                IconBG.sprite = TwitterIconBG;
                break;
            case BonusFeedItem.SNAPCHAT:
                Icon.sprite = SnapchatIcon;
                IconBG.sprite = SnapchatIconBG;
                break;
            case BonusFeedItem.YOUTUBE:
                Icon.sprite = YoutubeIcon;
                IconBG.sprite = YoutubeIconBG;
                break;
            case BonusFeedItem.TUMBLR:
                Icon.sprite = TumblrIcon;
                IconBG.sprite = TumblrIconBG;
                break;
            case BonusFeedItem.ALLNETWORKS:
                Icon.sprite = AllNetworksIcon;
                IconBG.sprite = AllNetworksIconBG;
                break;
        }
        Title.text = title;
        Body.text = description;

        // Either missing piece gives a silent toast instead of an error.
        if (AudioManager.Instance != null && notificationSound != null)
        {
            AudioManager.Instance.PlayClip(notificationSound);
        }
    }

    public bool IsOpen()
    {
        // False whenever the body or any of its parents is inactive.
        return Body.gameObject.activeInHierarchy;
    }
}

/// <summary>
/// The network a toast or booster is about. The value is the network index (the order BoosterPopup
/// gives), so an upgrade's Target casts to it, and -1 stands for all networks.
/// </summary>
public enum BonusFeedItem
{
    ALLNETWORKS = -1,
    TWITTER = 0,
    FACEBOOK = 1,
    SNAPCHAT = 2,
    INSTAGRAM = 3,
    TUMBLR = 4,
    YOUTUBE = 5
}
