/*
 * Runs one clothing entry in the shop. Start labels it and shows either the buy or the use button,
 * based on a PlayerPrefs ownership flag keyed by the texture's name. The buy handler spends saved
 * crystals to set that flag, and the use handler applies the texture and saves it as the current
 * skater's clothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyClothes : MonoBehaviour
{

    public string clothesName;
    public GameObject buyButton;
    public GameObject useButton;

    public Text clothesNameText;
    public Text clothesPriceText;

    public Text crystalText;
    public Texture clothTexture;

    public GameObject noCrystalsMenu;

    public Material playerClothesMaterial;

    public int priceForCloth = 3;
    // Use this for initialization
    void Start()
    {
        clothesNameText.text = clothesName;

        // The label has already taken the inspector value of clothesName. From here on the field
        // holds the texture's name, which keys both the ownership flag and the saved selection.
        clothesName = clothTexture.name;

        clothesPriceText.text = priceForCloth.ToString();

        if (PlayerPrefs.GetInt(clothesName) == 1)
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

    public void ViewClothesItem()
    {
        playerClothesMaterial.SetTexture("_MainTex", clothTexture);
    }


    public void BuyClothesItem()
    {
        int haveCrystals = PlayerPrefs.GetInt("PlayerCrystals");

        // With 5 crystals at price 3, the balance drops to 2, the flag becomes 1 and Use replaces
        // Buy. With 2 crystals nothing is spent and the warning menu opens instead.
        if (haveCrystals >= priceForCloth)
        {
            haveCrystals -= priceForCloth;

            crystalText.text = haveCrystals.ToString();
            PlayerPrefs.SetInt("PlayerCrystals", haveCrystals);

            PlayerPrefs.SetInt(clothesName, 1);
            PlayerPrefs.Save();

            buyButton.SetActive(false);
            useButton.SetActive(true);
        }
        else
        {
            noCrystalsMenu.SetActive(true);
        }
    }

    public void UseClothesItem()
    {
        ViewClothesItem();
        string currentSkater = PlayerPrefs.GetString("CurrentSkater");
        PlayerPrefs.SetString(currentSkater + "ClothesName", clothesName);
        PlayerPrefs.Save();
    }
}
