/*
 * Sells tricks for saved points. ChangeTrick shows the name and price and hides the buy button
 * once PlayerPrefs marks the trick as owned. BuyTrick deducts the price and sets that mark, and
 * ViewTrick crossfades to the animation named like the trick.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyTricks : MonoBehaviour
{

    public int priceForTrick = 1000;
    public string trickName;
    public GameObject buyButton;
    public Text playerPointsText;
    public Text trickNameText;
    public Animation anim;
    // Use this for initialization
    void Start()
    {

        ChangeTrick();

      

    }

    public void ChangeTrick()
    {
        trickNameText.text = trickName + "    $ " + priceForTrick.ToString();

        if (PlayerPrefs.GetInt(trickName) == 1)
        {
            buyButton.SetActive(false);

        }
        else
        {
            buyButton.SetActive(true);
        }
    }

    public void BuyTrick()
    {
        int havePoints = PlayerPrefs.GetInt("PlayerPoints");

        // With 1500 points at price 1000, the balance becomes 500 and the trick name is stored
        // with 1. Too few points does nothing at all.
        if(havePoints >= priceForTrick)
        {
            havePoints -= priceForTrick;

            playerPointsText.text = havePoints.ToString();
            PlayerPrefs.SetInt("PlayerPoints", havePoints);

            PlayerPrefs.SetInt(trickName, 1);
            PlayerPrefs.Save();

            buyButton.SetActive(false);
            
        }
    }

    public void ViewTrick()
    {
        anim.CrossFade(trickName);
    }
}
