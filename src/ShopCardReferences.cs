/*
 * Holds a shop card's title, image and price widgets. At Start it titles the card with the medal
 * count of pack 1 to 4, taken from the first PurchaseManager found, followed by " medals". Any
 * other pack number shows "N/A". With no PurchaseManager the title keeps its scene value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopCardReferences : MonoBehaviour {

    /* UTIL VARIABLES */
    public TextMeshProUGUI cardTitleText;
    public Image cardImage;
    public Text cardPriceText;

    public int medalsPack;

    // Use this for initialization
    void Start () {
        PurchaseManager pManager = FindObjectOfType<PurchaseManager>();
        if(pManager != null){
            switch(medalsPack){
                case 1:
                    cardTitleText.text = pManager.medalsForPack1 + " medals";
                    break;
                case 2:
                    cardTitleText.text = pManager.medalsForPack2 + " medals";
                    break;
                case 3:
                    cardTitleText.text = pManager.medalsForPack3 + " medals";
                    break;
                case 4:
                    cardTitleText.text = pManager.medalsForPack4 + " medals";
                    break;
                default:
                    cardTitleText.text = "N/A";
                    break;
            }
        }
	}
}
