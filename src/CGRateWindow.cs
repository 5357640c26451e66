/*
 * Rate-us stripe: Show plays the stripe in, and SetIdle then loops its idle animation and sets the
 * button's PressMe flag. OnRate reverses the stripe, opens the rate page and saves the rated flag.
 */
using UnityEngine;

public class CGRateWindow : MonoBehaviour
{
	public Animation animation;

	public Animator buttonAnim;

	public void Show()
	{
		gameObject.SetActive(true);
		animation.PlayForward("StripePlay");
		Invoke("SetIdle", animation["StripePlay"].length + 0.1f);
	}

	public void SetIdle()
	{
		buttonAnim.SetBool("PressMe", true);
		animation.Play("RateUsStripe");
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnRate()
	{
		animation.PlayBackward("StripePlay");
		Invoke("Hide", animation["StripePlay"].length);
		Application.OpenURL(SaveManager.rateURL);
		SaveManager.playersDataSave.alreadyRated = true;
		SaveManager.Instance.playersData.SaveData();
	}
}
