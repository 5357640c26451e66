/*
 * Switches the button between a play panel and a buy panel. In the buy state it shows the discount
 * badge, formatted like "-20%", only when the discount is positive, and sets a localized buy
 * label.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class LTActionButton : MonoBehaviour
{
    public TextMeshProUGUI discountText;
    public TextMeshProUGUI actionText;


    public Transform discountTransform;

    public RectTransform playStatePanel;
    public RectTransform buyStatePanel;


    public void ShowPlayState()
    {
        playStatePanel.gameObject.SetActive(true);
        buyStatePanel.gameObject.SetActive(false);
    }

    public void ShowBuyState(int discount)
    {
        playStatePanel.gameObject.SetActive(false);
        buyStatePanel.gameObject.SetActive(true);
        // A zero or negative discount hides the badge and clears its text, so no stale value
        // remains visible.
        if (discount > 0)
        {
            discountTransform.gameObject.SetActive(true);
            discountText.text = "-" + discount + "%";
        }
        else
        {
            discountTransform.gameObject.SetActive(false);
            discountText.text = string.Empty;
        }
        actionText.text = I2.Loc.ScriptLocalization.Get("store_buy");
    }
}
