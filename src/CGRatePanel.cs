/*
 * Runs a star-rating prompt. Awake routes every star's press to StarPressed. Show counts the
 * showing, instantiates the road scene and schedules the close button and a hand hint. Each star
 * press goes through SetStars, which drives the animators, star colours, quote and button label.
 * prevRateStars is shared state, with -1 meaning no star chosen yet. RateButtonPressed then either
 * sends feedback mail (below 4 stars) or opens the store link, and Hide followed by HideFinished
 * tears the scene down.
 */
using UnityEngine;
using System.Collections.Generic;

using TMPro;

using UnityEngine.UI;

public class CGRatePanel : MonoBehaviour
{
	public GameObject starsGO;
	public TextMeshProUGUI quoteText;
	
	Animator vanDammeAnimator;
	Animator starsAnimator;
	public Animator quotesAnimator;
	public List<CGStarRate> stars;
	public Button rateButton;
	public Button closeButton;
	public TextMeshProUGUI rateText;
	
	int prevRateStars;
	
	Animator ratePanelAnimator;
	
	public GameObject sceneGOPrototype;
	GameObject sceneGO;
	
	Animator rateSceneAnimator;
	
	public Animator HandAnimation;
	
	void Awake()
	{
		starsAnimator = starsGO.GetComponent<Animator>();
		ratePanelAnimator = GetComponent<Animator>();	
		foreach (var star in stars)
		{
			star.pressAction = StarPressed;
		}
	}

	/// <summary>
	/// Only CloseButtonPressed sets this, so Escape can trigger a close just once per panel
	/// instance.
	/// </summary>
	bool isClosing;
	public void NeverAskButtonPressed()
	{
		SaveManager.playersDataSave.alreadyRated = true;
		SaveManager.Instance.playersData.SaveData();
		
		Hide();
	}

	public void CloseButtonPressed()
	{
		isClosing = true;
		UpdateGamesAfterLottery();
		Hide();
	}

	void Update () 
	{
		if (!isClosing && Input.GetKeyDown(KeyCode.Escape))
		{
			CloseButtonPressed();
		}
	}

	void UpdateGamesAfterLottery()
	{
		int RateUsCount = PlayerPrefs.GetInt("RateUsCount", 0);


		// The counter is reset to a negative value that deepens with each showing. For example,
		// RateUsCount 2 gives -3, so later games must first bring it back up to zero.
		SaveManager.playersDataSave.GamesPlayedAfterLottery = -1 - RateUsCount;

		SaveManager.Instance.playersData.SaveData();
	}
	
	/// <summary>
	/// Each show raises the stored count, so the counter computed below grows more negative.
	/// </summary>
	public void Show()
	{
		int RateUsCount = PlayerPrefs.GetInt("RateUsCount", 0);
		RateUsCount++;
		PlayerPrefs.SetInt("RateUsCount", RateUsCount);

		UpdateGamesAfterLottery();


		
		sceneGO = Instantiate(sceneGOPrototype);
		vanDammeAnimator = sceneGO.GetComponent<RateRoadController>().vanDammAnimator;
		
		rateSceneAnimator = sceneGO.GetComponent<Animator>();
		
		rateButton.gameObject.SetActive(false);
		closeButton.gameObject.SetActive(false);
		
		// The close button stays hidden for five seconds unless a star press reveals it sooner.
		Invoke("ShowCloseDelayed", 5);
		
		gameObject.SetActive(true);
		
		vanDammeAnimator.Play("Idle");
		starsAnimator.Play("StarsIdle");
		
		prevRateStars = -1;
		
		// prevRateStars is -1 here, so SetStars(0) sees a change and fills in the zero-star quote
		// and label. SetStars then leaves prevRateStars at 0, so the next line restores -1 to mark
		// that no star has been chosen.
		SetStars(0);
		prevRateStars = -1;
				
		ratePanelAnimator.Play("ShowRateUs");		
		
		// Runs one second later. ShowHandAnimation skips the hint if a star was already pressed by
		// then.
		Invoke("ShowHandAnimation", 1);	
	}
	
	void ShowHandAnimation()
	{
		if (prevRateStars != -1)
		{
			return;
		}
		
		HandAnimation.gameObject.SetActive(true);
		HandAnimation.Play("HandStars");
	}
	
	void ShowCloseDelayed()
	{
		closeButton.gameObject.SetActive(true);
	}
	
	public void Hide()
	{
			GameController.Instance.PrestartMenu(0, 1.4f);
			
		ratePanelAnimator.Play("HideRateUs");
		sceneGO.SetActive(false);
	}
	
	public void HideFinished()
	{
		gameObject.SetActive(false);
		Destroy(sceneGO);
		Destroy(gameObject);
	}
	
	public void SetStars(int count)
	{
		vanDammeAnimator.SetInteger("starsCount", count);
		rateSceneAnimator.SetInteger("state", count);
		// count must be between 0 and stars.Count. Stars below count are coloured active and the
		// rest grey.
		for (int i = 0; i < count; i++)
		{
			stars[i].SetActive();
		}
		
		for (int i = count;	i < stars.Count; i++)
		{
			stars[i].SetNotActive();
		}
		
		// The quote and label are rewritten only when the count changes, so hovering over the same
		// star again does not restart the quote animation.
		if (prevRateStars != count)
		{
			quoteText.text = GetQuoteText(count);
			
			quotesAnimator.SetBool("ShowQuote", true);
			
			// This uses the same threshold as RateButtonPressed: 0–3 stars label the button for
			// sending feedback, and 4–5 for rating.
			if (count <= 3)
			{
				rateText.text = I2.Loc.ScriptLocalization.Get("rate_send");
			}
			else
			{
				rateText.text = I2.Loc.ScriptLocalization.Get("rate_rateus");
			}
		}
		
		prevRateStars = count;
	}
	
	public void StarPressed(int ind)
	{
		if (prevRateStars == -1)
		{
			// A value of -1 means this is the first press, so the hand hint may still be playing
			// and is removed.
			HandAnimation.Stop();
			HandAnimation.gameObject.SetActive(false);
		}
		
		rateButton.gameObject.SetActive(true);
		closeButton.gameObject.SetActive(true);
		
		// ind is the star's zero-based index, so the third star (index 2) lights three stars.
		SetStars(ind + 1);
	}
	
	public void RateButtonPressed()
	{
		// With fewer than 4 stars the panel is not hidden here. SendMailCallBack hides it after
		// the mail flow reports back.
		if (prevRateStars < 4)
		{
			SendEmail();
			SaveManager.playersDataSave.alreadyRated = true;
			SaveManager.Instance.playersData.SaveData();
		}
		else
		{
			// The hide is delayed by 0.3 s while RateURL fires after 0.1 s, so the link opens
			// before the panel starts hiding.
			Invoke("Hide", 0.3f);
			Rate();
		}
	}
	
	public void Rate()
	{
		Invoke("RateURL", 0.1f);
		SaveManager.playersDataSave.alreadyRated = true;
		SaveManager.Instance.playersData.SaveData();
	}
	
	void RateURL()
	{
		Application.OpenURL(SaveManager.rateURL);
	}
	
	void SendEmail()
	{
		SocialController.Instance.SendEmail("Autosplit", string.Empty, SaveManager.feedbackEmailAdress, null, SendMailCallBack);
	}
	
	void SendMailCallBack(bool result)
	{
		SaveManager.playersDataSave.alreadyRated = true;
		SaveManager.Instance.playersData.SaveData();
		
		Invoke("Hide", 0.2f);
		
		Debug.Log("Callback received!!");
	}

	string MyEscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	public string GetQuoteText(int starsCount)
	{
		switch (starsCount) {
			case 0:{
				return I2.Loc.ScriptLocalization.Get("rate_quote_0");
			}
			case 1:{
				return I2.Loc.ScriptLocalization.Get("rate_quote_1");
			}
			case 2:{
				return I2.Loc.ScriptLocalization.Get("rate_quote_2");
			}
			case 3:{
				return I2.Loc.ScriptLocalization.Get("rate_quote_3");
			}
			case 4:{
				return I2.Loc.ScriptLocalization.Get("rate_quote_4");
			}
			case 5:{
				return I2.Loc.ScriptLocalization.Get("rate_quote_5");
			}
		}
		// Counts outside 0–5 produce an empty quote.
		return string.Empty;
	}
}
