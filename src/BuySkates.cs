/*
 * Runs one skate entry in the shop. Start labels it and shows either the buy or the use button,
 * based on a PlayerPrefs ownership flag keyed by the texture's name. The buy handler spends saved
 * crystals to set that flag, and the use handler applies the texture and saves it as the current
 * skater's skate.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuySkates : MonoBehaviour
{

    public string skateName;
    public GameObject buyButton;
    public GameObject useButton;

    public Text skateNameText;
    public Text skatePriceText;

    public Text crystalText;
    public Texture skateTexture;

    public GameObject noCrystalsMenu;

    public Material playerSkateMaterial;

    public int priceForSkate = 3;
    // Use this for initialization
    void Start()
    {
        skateNameText.text = skateName;

        // The label has already taken the inspector value of skateName. From here on the field
        // holds the texture's name, which keys both the ownership flag and the saved selection.
        skateName = skateTexture.name;

        skatePriceText.text = priceForSkate.ToString();

        if (PlayerPrefs.GetInt(skateName) == 1)
        {
            buyButton.SetActive(false);
            useButton.SetActive(true);
        }
        else
        {
            buyButton.SetActive(true);
            useButton.SetActive(false);
        }
    }

    public void ViewSkateItem()
    {
        playerSkateMaterial.SetTexture("_MainTex", skateTexture);
    }


    public void BuySkateItem()
    {
        int haveCrystals = PlayerPrefs.GetInt("PlayerCrystals");

        // With 4 crystals at price 3, the balance drops to 1 and the flag is saved. With fewer
        // crystals than the price, only the warning menu opens.
        if (haveCrystals >= priceForSkate)
        {
            haveCrystals -= priceForSkate;

            crystalText.text = haveCrystals.ToString();
            PlayerPrefs.SetInt("PlayerCrystals", haveCrystals);

            PlayerPrefs.SetInt(skateName, 1);
            PlayerPrefs.Save();

            buyButton.SetActive(false);
            useButton.SetActive(true);
        }
        else
        {
            noCrystalsMenu.SetActive(true);
        }
    }

    public void UseSkateItem()
    {
        ViewSkateItem();
        string currentSkater = PlayerPrefs.GetString("CurrentSkater");
        PlayerPrefs.SetString(currentSkater + "SkateName", skateName);
        PlayerPrefs.Save();
    }
}
