using System;
using System.Collections.Generic;
using UnityEngine;

// The lottery (prefab "TicketsPanel"): pay a ticket, open one slot, win a product not owned yet,
// then back to the menu.
public class CGLuckyTicket : MonoBehaviour
{
	public CGLuckyTicketSlot[] slots;
	// One behind each slot, in the same order.
	public LuckyTicketHero[] heroes;
	public LTActionButton actionButton;
	// The buy state shows how far the (remote) ticket price is below this one.
	public int regularTicketPrice = 100;
	// How long the prize is shown before the menu comes back.
	public float backDelay = 3f;

	bool ticketPaid;

	// Mid-splash.
	public void Load()
	{
		CanvasGame canvasGame = GameController.Instance.canvasGame;
		canvasGame.bottomPanel.Hide();
		canvasGame.infoPanelController.Hide(false);
		canvasGame.adsCoinsScreen.Hide(false);
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].N = i;
			slots[i].pressActionCallBack = SlotPressed;
			slots[i].Reset();
			// Closed until the ticket is paid.
			slots[i].SetEnabled(false);
			heroes[i].StartIdle();
		}
	}

	// At the end of the splash: the first ticket is free (play), later ones cost coins (buy).
	public void Show()
	{
		if (!SaveManager.playersDataSave.FreeGiftTaken)
		{
			actionButton.ShowPlayState();
		}
		else
		{
			actionButton.ShowBuyState((regularTicketPrice - SaveManager.fuseDataSave.LotteryTicketPrice) * 100 / regularTicketPrice);
		}
	}

	// The action button: pays the ticket and opens the slots.
	public void ActionButtonPressed()
	{
		if (ticketPaid)
		{
			return;
		}
		PlayersData data = SaveManager.playersDataSave;
		if (data.FreeGiftTaken)
		{
			if (data.CoinsCount < SaveManager.fuseDataSave.LotteryTicketPrice)
			{
				return;
			}
			data.CoinsCount -= SaveManager.fuseDataSave.LotteryTicketPrice;
			GameController.Instance.canvasGame.topPanel.UpdateCoins(data.CoinsCount);
		}
		data.FreeGiftTaken = true;
		SaveManager.Instance.playersData.SaveData();
		ticketPaid = true;
		actionButton.gameObject.SetActive(false);
		foreach (CGLuckyTicketSlot slot in slots)
		{
			slot.SetEnabled(true);
		}
	}

	void SlotPressed(GameObject slotGO, int n)
	{
		if (!ticketPaid)
		{
			return;
		}
		ticketPaid = false;
		foreach (CGLuckyTicketSlot slot in slots)
		{
			slot.SetEnabled(false);
		}

		// Prizes: the products CGProposalPanel.isEnoghItems counts.
		List<GMProductInfo> prizes = new List<GMProductInfo>();
		List<string> names = new List<string>();
		for (int s = 0; s < 2; s++)
		{
			ItemsShop shop = s == 0 ? SaveManager.Instance.HeroItemsShop : SaveManager.Instance.VehicleItemsShop;
			Type type = s == 0 ? typeof(heroType) : typeof(vehicleType);
			for (int i = 0; i < shop.getPInfoCount(); i++)
			{
				GMProductInfo pInfo = shop.getPInfo(i);
				if (!pInfo.enabled && pInfo.category < 10 && !pInfo.locked && (s == 0 || pInfo.localIDIndex - 1 != 21))
				{
					prizes.Add(pInfo);
					names.Add(Enum.GetName(type, pInfo.localIDIndex - 1));
				}
			}
		}
		if (prizes.Count > 0)
		{
			int prize = UnityEngine.Random.Range(0, prizes.Count);
			prizes[prize].enabled = true;
			Debug.Log("[Lottery] Prize - " + names[prize]);
		}

		for (int i = 0; i < heroes.Length; i++)
		{
			if (i == n)
			{
				heroes[i].ShowSelected();
			}
			else
			{
				heroes[i].ShowNotSelected();
			}
		}
		SaveManager.playersDataSave.GamesPlayedAfterLottery = 0;
		SaveManager.Instance.playersData.SaveData();
		Invoke("BackToMenu", backDelay);
	}

	void BackToMenu()
	{
		GameController.Instance.canvasGame.splashScreen.Show(null, Unload);
	}

	// Mid-splash: the panel goes and the menu comes back.
	void Unload()
	{
		foreach (LuckyTicketHero hero in heroes)
		{
			hero.Unload();
		}
		Destroy(gameObject);
		GameController.Instance.PreStartGame(false);
	}
}
