/*
 * Drives the bottom menu bar. Show and hide play animator states, badges count shop items that are
 * enabled but not yet used, and buttons open the item shops, the achievement views or the last
 * recording. A Google Play services sub-panel is toggled through an animator bool; Update raises
 * its canvas sorting order once the open animation nearly ends, and hiding drops it back. The shop
 * buttons create a fresh shop from Resources, register it on GameController, pass its show and
 * init methods to the splash screen, then end the current game.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;



public class CGBottomPanel : MonoBehaviour {

    private CanvasGame gameMenu;

    public TextMeshProUGUI versionText;

    public TextMeshProUGUI notSeenCharacters;
    public TextMeshProUGUI notSeenVehicles;
    public Transform charactersInd;
    public Transform vehiclesInd;

    public Button achievmentButton;

    public Image recEveryplayImage;


	//is supressent for ios
    private bool gpServicesShow = false;
    /// <summary>
    /// The setter drives the animator's Show bool. Closing drops the canvas order to 0 at once,
    /// while opening waits for Update to raise it.
    /// </summary>
    private bool GpServicesShow {
        get {
            return gpServicesShow;
        }
        set {
            gpServicesShow = value;
            this.GPServicesToggle.SetBool("Show", value);
            if(value == false) {
                this.GPServicesToggle.GetComponent<Canvas>().sortingOrder = 0;
            }
        }
    }
    public Animator GPServicesToggle;


    void Awake() {
        this.gameMenu = GameController.Instance.canvasGame;

        this.versionText.text = "v0.9.1";

        this.achievmentButton.gameObject.SetActive(true);
    }

    public void Hide() {
        this.GpServicesShow = false;
        this.GetComponent<Animator>().Play("BottomHide");
    }

    public void Show() {
        this.GpServicesShow = false;
        this.UpdateNotSeenIndicators();
        this.setRecordImages();
        this.GetComponent<Animator>().Play("BottomShow");
    }

    /// <summary>
    /// Counts products that are enabled and not used in each shop. For example, two such heroes
    /// show "2" on the characters badge, and a count of zero hides the badge entirely.
    /// </summary>
    public void UpdateNotSeenIndicators() {
        int vehiclesCount = 0;
        int charactersCount = 0;

        int vmpCount = SaveManager.Instance.VehicleItemsShop.getPInfoCount();
        for(int i=0; i < vmpCount; i++) {
            GMProductInfo pInfo = SaveManager.Instance.VehicleItemsShop.getPInfo(i);
            if(pInfo.enabled && !pInfo.isUsed) {
                vehiclesCount ++;
            }
        }

        int hmpCount = SaveManager.Instance.HeroItemsShop.getPInfoCount();
        for(int i=0; i < hmpCount; i++) {
            GMProductInfo pInfo = SaveManager.Instance.HeroItemsShop.getPInfo(i);
            if(pInfo.enabled && !pInfo.isUsed) {
                charactersCount ++;
            }
        }
       
        
        if(charactersCount > 0) {
            this.charactersInd.gameObject.SetActive(true);
            this.notSeenCharacters.text = charactersCount.ToString();
        } else {
            this.charactersInd.gameObject.SetActive(false);
        }

        if(vehiclesCount > 0) {
            this.vehiclesInd.gameObject.SetActive(true);
            this.notSeenVehicles.text = vehiclesCount.ToString();
        } else {
            this.vehiclesInd.gameObject.SetActive(false);
        }
    }

	private CanvasItemsShop currentShop;

    public void ShopVehiclesButtonPressed() {      
		currentShop = InstantiateItemsShop ();
		// EndGame(false) is called right after the splash screen is handed the show method and
		// InitVehicleShop as callbacks.
		GameController.Instance.canvasGame.splashScreen.Show(this.currentShop.ShowVehiclesShop, this.InitVehicleShop);
		GameController.Instance.EndGame (false);

    }

    public void ShopHeroesButtonPressed() {
		currentShop = InstantiateItemsShop ();
		GameController.Instance.canvasGame.splashScreen.Show(this.currentShop.ShowHeroesShop, this.InitHeroShop);
		GameController.Instance.EndGame (false);

    }

	/// <summary>
	/// Loads the hero catalogue before InitShop and passes true for heroes; InitVehicleShop below
	/// passes false.
	/// </summary>
	private void InitHeroShop() {
		this.currentShop.LoadHeroesShop ();
		this.currentShop.InitShop(true);
	}
	private void InitVehicleShop() {
		this.currentShop.LoadVehiclesShop ();
		this.currentShop.InitShop(false);
	}

	/// <summary>
	/// Also stores the new shop in GameController.itemsShop, replacing any earlier reference.
	/// </summary>
	private CanvasItemsShop InstantiateItemsShop() {
		GameObject menuItem = Resources.Load<GameObject>("ItemsShop");
		CanvasItemsShop result = Instantiate(menuItem).GetComponent<CanvasItemsShop>();
		GameController.Instance.canvasGame.SetChild(result.gameObject);
		GameController.Instance.itemsShop = result;
		return result;
	}

    public void GooglePlayServicesPressed() {
        this.GpServicesShow = !this.GpServicesShow;
    }

    public void SettingsButtonPressed() {
        // Flips GameController's dev settings flag rather than opening the settings screen.
        GameController.Instance.devSettingsShow = !GameController.Instance.devSettingsShow;
    }

    public void GameCenterButtonPressed() {
        GameController.Instance.achievmentsManager.ShowBestScore();
    } 

    public void AchievmentsButtonPressed() {
        GameController.Instance.achievmentsManager.ShowAchievments();
    }

	/// <summary>
	/// While the sub-panel is open and the animator's first layer is between 90 and 100 percent
	/// through its state, the sub-panel canvas is raised to sorting order 5.
	/// </summary>
	void Update() {
		if(gpServicesShow) {
			AnimatorStateInfo animInfo = this.GPServicesToggle.GetCurrentAnimatorStateInfo(0);
			float normTime = animInfo.normalizedTime;
			if(normTime > 0.9f && normTime <= 1f) {
				this.GPServicesToggle.GetComponent<Canvas>().sortingOrder = 5;
			}
		}
	}

    public void MoreAppsButtonPressed() {
    }

    public void EveryplayButtonPressed() {
        RecordingController.ShowLastVideo();
        
    }

    /// <summary>
    /// Leaves the image unchanged if no save data is loaded yet. Otherwise the image is shown
    /// exactly when auto record is on.
    /// </summary>
    private void setRecordImages() {
        if(SaveManager.playersDataSave == null) {
            return;
        }

        if(SaveManager.playersDataSave.AutoRecord) {
            this.recEveryplayImage.enabled = true;
        } else {
            this.recEveryplayImage.enabled = false;
        }
    }
}
