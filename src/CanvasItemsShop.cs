using UnityEngine;

// The shop screen (prefab "ItemsShop"): the vehicles carousel or the heroes stage (both inactive
// in the prefab), loaded while the splash covers the screen, its buttons shown at the end.
public class CanvasItemsShop : MonoBehaviour {

	public ModalController modalPanel;
	public VehiclesSliderController vehiclesSlider;
	public StageVehicleController stage;
	// The screen's buttons of each shop, inactive in the prefab.
	public GameObject vehiclesPanel;
	public GameObject heroesPanel;

	bool vehiclesLoaded;

	public void LoadVehiclesShop()
	{
		HideMenu();
		// Active before Init: the models' parts are looked up among active objects.
		vehiclesSlider.gameObject.SetActive(true);
		vehiclesSlider.Init();
		vehiclesLoaded = true;
		// The carousel starts on the saved vehicle.
		foreach (SliderItemController itemNode in vehiclesSlider.itemNodes)
		{
			if (itemNode.itemInfo.localIDIndex - 1 == (int)SaveManager.playersDataSave.shopVehicle)
			{
				vehiclesSlider.updateElements(itemNode.startRotateGOLocalPos.x, true, false);
			}
		}
	}

	public void LoadHeroesShop()
	{
		HideMenu();
	}

	// Item colours and "new" badges; the badges show this once, as the items now count as seen.
	public void InitShop(bool heroes)
	{
		if (!heroes)
		{
			foreach (SliderItemController itemNode in vehiclesSlider.itemNodes)
			{
				itemNode.SetItemColor();
			}
			vehiclesSlider.SetCanvasNew();
		}
		ItemsShop shop = heroes ? SaveManager.Instance.HeroItemsShop : SaveManager.Instance.VehicleItemsShop;
		for (int i = 0; i < shop.getPInfoCount(); i++)
		{
			if (shop.getPInfo(i).enabled)
			{
				shop.getPInfo(i).isUsed = true;
			}
		}
		SaveManager.Instance.playersData.SaveData();
	}

	public void ShowVehiclesShop()
	{
		vehiclesPanel.SetActive(true);
	}

	public void ShowHeroesShop()
	{
		heroesPanel.SetActive(true);
		stage.Show();
	}

	public void BackButtonPressed()
	{
		GameController.Instance.canvasGame.splashScreen.Show(null, BackToMenu);
	}

	// Mid-splash: the shop goes and the menu comes back.
	void BackToMenu()
	{
		if (vehiclesLoaded)
		{
			vehiclesSlider.UnloadRenderScene();
		}
		// The vehicle chosen in the carousel is kept.
		SaveManager.Instance.playersData.SaveData();
		// Off at once: nothing of the shop updates again before it is destroyed.
		gameObject.SetActive(false);
		Destroy(gameObject);
		GameController.Instance.PreStartGame(false);
	}

	void HideMenu()
	{
		CanvasGame canvasGame = GameController.Instance.canvasGame;
		canvasGame.bottomPanel.Hide();
		canvasGame.infoPanelController.Hide(false);
		canvasGame.adsCoinsScreen.Hide(false);
	}
}
