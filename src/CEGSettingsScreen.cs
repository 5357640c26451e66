/*
 * Runs the settings screen. It copies the saved player options into toggles, writes each toggle
 * press straight into SaveManager.playersDataSave and applies it at once to audio, shadows or
 * recording. It also cycles the interface language through the I2 localization manager, keeping
 * the selection in static fields set by Init so the index survives between screen instances.
 * Remove-ads, restore, rate and credits actions hand off to IAPManager, the rate URL and a credits
 * prefab, showing the shared waiting panel until a callback or timeout hides it. Closing saves the
 * data, then either hides at once or plays the opening animation backward before destroying the
 * screen.
 */
using UnityEngine;
using System.Collections.Generic;

using TMPro;
using UnityEngine.UI;

public class CEGSettingsScreen : MonoBehaviour {

    /// <summary>
    /// The order is the cycle order used by changeLanguage. Index 0 must stay "English", because
    /// Init falls back to that index when the current language is not listed.
    /// </summary>
    public static string [] languages = new string[] {  "English", "French", "Italian", "German", "Spanish",
                                                        "Portuguese (Brazil)", "Portuguese (Portugal)",
                                                        "Russian",
                                                        "Chinese (Simplified)", "Chinese (Traditional)",
                                                        "Korean",
                                                        "Japanese",
                                                        "Turkish",
                                                        "Dutch"};

    public static string[] languageCodes = new string[]  {   "en", "fr", "de", "it", "es",
                                                            "pt_BR", "pt_PT", 
                                                            "ru", 
                                                            "zh_CN", "zh_TW",
                                                            "ja",
                                                            "ko",
                                                            "tr",
                                                            "nl"};
    /// <summary>
    /// True only when the screen was opened through ShowOnMainScreen; it decides whether closing
    /// restarts the game immediately or animates the panel out.
    /// </summary>
    private bool fromMainScreen = false;

    public Toggle soundToggle;
    public Toggle musicToggle;
    public Toggle castShadowsToggle;
    public Toggle autoRecordToggle;
    public Toggle sequenceToggle;
    public TextMeshProUGUI languageText;

    public Animation PanelAnimation;

    public GameObject errorPanel;

    public CGCreditsScreen creditsScreen;

    public Button removeAdsButton;

    /// <summary>
    /// Language active when the screen opened. saveSettingsValues compares it with the current one
    /// to decide whether sources need updating.
    /// </summary>
    private static string showLanguage;
    /// <summary>
    /// Position in languages that changeLanguage advances from; it is static, so a reopened screen
    /// continues the cycle where it left off.
    /// </summary>
    private static int showLanguageIndex;

    public AudioClip buySoundClip;
    /// <summary>
    /// Set by the first successful restore callback, so the buy sound and the panel hide happen
    /// once per restore even when several products are reported.
    /// </summary>
    private bool soundRestorePlayed = false;

    //no restore btn on native 
	public List<GameObject> RefreshGOList;
	[SerializeField] private Button RestorePurchaseBtn;
	/// <summary>
	/// Set when closing starts, so Update stops treating Escape as another back press during the
	/// close animation.
	/// </summary>
	private bool isClosing;

    void Awake() {
        Destroy(RestorePurchaseBtn.gameObject);
    }

    /// <summary>
    /// Syncs the static language state with the localization manager; call it before the screen is
    /// used so changeLanguage starts from the right index. A current language that is not in
    /// languages is replaced by English at index 0.
    /// </summary>
    public static void Init() {

        showLanguage = I2.Loc.LocalizationManager.CurrentLanguage;
        showLanguageIndex = GetLanguageIndex(showLanguage);

        if(showLanguageIndex == -1) {
            showLanguage = I2.Loc.LocalizationManager.CurrentLanguage = "English";
            showLanguageIndex = 0;
        }

        Debug.Log("[Language] Init language - " + showLanguage);
    }

    /// <summary>
    /// Linear scan over languages that returns the matching index, or -1 when the name is absent;
    /// for "German" the result is 3. The loop never stops early, so a duplicate name would yield
    /// its last position.
    /// </summary>
    private static int GetLanguageIndex(string languageName) {
        int count = 0;
        int result = -1;
        foreach (string theLanguage in languages) {
            if(theLanguage == languageName) {
                result = count;
            }
            count++;
        }

        return result;
    }

    /// <summary>
    /// Captures the current language as the baseline for saveSettingsValues and resets
    /// fromMainScreen. It then fills the toggles before playing the opening animation and fading
    /// the music out. Remove ads stays clickable only while ads are still shown.
    /// </summary>
    public void Show() {
        SaveManager.playersDataSave.Language = showLanguage = I2.Loc.LocalizationManager.CurrentLanguage;
        fromMainScreen = false;
        gameObject.SetActive(true);
        this.setToggles();
        PanelAnimation.PlayForward("OptionStart");
        //pause music
        GameController.Instance.audioController.FadeOutMusic();
        this.removeAdsButton.interactable = SaveManager.playersDataSave.ShowAds;
    }

    public void ShowOnMainScreen() {
        this.Show();
        // Must come after Show, which resets the flag to false.
        fromMainScreen = true;
    }

    /// <summary>
    /// Refreshes the game view, fades the music back in, hides the waiting panel and destroys this
    /// object at once, so the instance cannot be shown again.
    /// </summary>
    public void Hide() {
		GameController.Instance.canvasGame.RefreshGameView ();
        //resume music
        GameController.Instance.audioController.FadeInMusic();
        GameController.Instance.canvasGame.waitingPanel.Hide();
        DestroyImmediate(gameObject);
    }

    private void setToggles() {
        this.musicToggle.isOn = SaveManager.playersDataSave.MusicOn;
        this.soundToggle.isOn = SaveManager.playersDataSave.SoundOn;
        this.castShadowsToggle.isOn = SaveManager.playersDataSave.CastShadows;

        this.autoRecordToggle.isOn = SaveManager.playersDataSave.AutoRecord;
        this.sequenceToggle.isOn = SaveManager.playersDataSave.SequenceGen;

        // Each target graphic is visible when its setting is off, so it works as an off marker;
        // the press handlers keep the same inverse rule.
        this.soundToggle.targetGraphic.enabled = !SaveManager.playersDataSave.SoundOn;
        this.musicToggle.targetGraphic.enabled = !SaveManager.playersDataSave.MusicOn;
        this.castShadowsToggle.targetGraphic.enabled = !SaveManager.playersDataSave.CastShadows;

        this.autoRecordToggle.targetGraphic.enabled = !SaveManager.playersDataSave.AutoRecord;
        this.sequenceToggle.targetGraphic.enabled = !SaveManager.playersDataSave.SequenceGen;

        setLanguageText();
        // Runs last, so an unsupported recorder overrides the saved auto-record value without
        // showing the error panel.
        CheckEveryplaySupported(false);
    }

    private void setLanguageText() {
		// Builds a term key from the saved language, for example "language_French", and shows its
		// translation.
		languageText.text = I2.Loc.LocalizationManager.GetTermTranslation("language_" + SaveManager.playersDataSave.Language);
    }

    private void saveSettingsValues() {
        SaveManager.Instance.playersData.SaveData();

        // Sources are refreshed only if the language now differs from the one captured in Show.
        if(showLanguage != I2.Loc.LocalizationManager.CurrentLanguage) {
            Debug.Log("Update languages!!!");
            I2.Loc.LocalizationManager.UpdateSources();
        }
    }

    public void OnButtonBackPressed() {
		isClosing = true;
        this.saveSettingsValues();     

        // From the main screen the panel is destroyed right away and the game is prestarted.
        // Otherwise the opening clip plays backward, and Hide runs once the clip's full length has
        // passed.
        if(fromMainScreen) {
            this.Hide();
            GameController.Instance.PreStartGame(false);
        } else {
            float animTime = this.PanelAnimation["OptionStart"].length;
            this.PanelAnimation.PlayBackward("OptionStart");
            this.Invoke("Hide", animTime);
        }
        // Runs on both paths, refreshing the bottom, info and top panels with any values changed
        // while the settings were open.
        GameController.Instance.canvasGame.bottomPanel.Show();
        GameController.Instance.canvasGame.bottomPanel.UpdateNotSeenIndicators();
        GameController.Instance.canvasGame.infoPanelController.ShowAnimation();
        GameController.Instance.canvasGame.adsCoinsScreen.UpdateTexts();

        GameController.Instance.canvasGame.topPanel.UpdateBestScore();
        GameController.Instance.canvasGame.topPanel.UpdateScore();
        GameController.Instance.canvasGame.topPanel.UpdateCoins(SaveManager.playersDataSave.CoinsCount);
    }

    /// <summary>
    /// Flips the saved flag, updates the off marker and applies the new state to the audio
    /// controller at once; the music handler below follows the same steps.
    /// </summary>
    public void OnToggleSoundPressed() {
        SaveManager.playersDataSave.SoundOn = !SaveManager.playersDataSave.SoundOn;
        this.soundToggle.targetGraphic.enabled = !SaveManager.playersDataSave.SoundOn;

        AudioController acontrol = GameController.Instance.audioController;
        if(SaveManager.playersDataSave.SoundOn) {
            acontrol.TurnOnSounds();
        } else {
            acontrol.TurnOffSounds();
        }
    }

    public void OnToggleMusicPressed() {
        SaveManager.playersDataSave.MusicOn = !SaveManager.playersDataSave.MusicOn;
        this.musicToggle.targetGraphic.enabled = !SaveManager.playersDataSave.MusicOn;

        AudioController acontrol = GameController.Instance.audioController;

        if(SaveManager.playersDataSave.MusicOn) {
            acontrol.TurnOnMusic();
        } else {
            acontrol.TurnOffMusic();
        }
    }

    /// <summary>
    /// Applies the setting to the game light directly: soft shadows when on, none when off.
    /// </summary>
    public void OnToggleCastShadowsPressed() {
        SaveManager.playersDataSave.CastShadows = !SaveManager.playersDataSave.CastShadows;
        this.castShadowsToggle.targetGraphic.enabled = !SaveManager.playersDataSave.CastShadows;
        if(SaveManager.playersDataSave.CastShadows) {
            GameController.Instance.gameLight.shadows = LightShadows.Soft;
        } else {
            GameController.Instance.gameLight.shadows = LightShadows.None;
        }
    }

    public void OnToggleAutoRecordPressed() {
        SaveManager.playersDataSave.AutoRecord = !SaveManager.playersDataSave.AutoRecord;
        this.autoRecordToggle.targetGraphic.enabled = !SaveManager.playersDataSave.AutoRecord;

        // Reverts the flip and shows the error panel if recording is not supported on this device.
        this.CheckEveryplaySupported(true);
    }

    /// <summary>
    /// The waiting panel is shown now, and changeLanguage runs 0.1 seconds later and hides it again
    /// when done.
    /// </summary>
    public void OnLanguageButtonPressed() {
        this.Invoke("changeLanguage", 0.1f);
        GameController.Instance.canvasGame.waitingPanel.Show();
    }

    private void changeLanguage() {
        // Wraps past the end: from Dutch at 13 the index becomes 14, which equals the array
        // length, so it returns to 0 and English.
        showLanguageIndex ++;
        if(showLanguageIndex >= languages.Length) {
            showLanguageIndex = 0;
        }

        // A language the manager lacks is skipped silently. The index still moves on, but the
        // saved and current languages stay as they were, so the next press tries the following
        // entry.
        if(I2.Loc.LocalizationManager.HasLanguage(CEGSettingsScreen.languages[showLanguageIndex])) {
            SaveManager.playersDataSave.Language = I2.Loc.LocalizationManager.CurrentLanguage = CEGSettingsScreen.languages[showLanguageIndex];
        }

        this.setLanguageText();
        GameController.Instance.canvasGame.waitingPanel.Hide();
    }

    public void OnToggleSequencePressed() {
        SaveManager.playersDataSave.SequenceGen = !SaveManager.playersDataSave.SequenceGen;
        this.sequenceToggle.targetGraphic.enabled = !SaveManager.playersDataSave.SequenceGen;
    }

    private void CheckEveryplaySupported(bool showError) {
        // If either check fails, auto record is forced off in the toggle, in the off marker and in
        // the saved data.
        if(!Everyplay.IsSupported() || !Everyplay.IsRecordingSupported()) {
            this.autoRecordToggle.targetGraphic.enabled = true;
            this.autoRecordToggle.isOn = false;
            SaveManager.playersDataSave.AutoRecord = false;

            if(showError) {
                //show error window!!!!
                this.errorPanel.SetActive(true);
            }
        }
    }

    public void OnRemoveAds() {
        // Ignores the press while another store operation is running.
        if(IAPManager.inProcess) {
            return;
        }

        // A false return means the purchase could not start. A modal with the connection message
        // is shown instead, and no waiting panel or timeout is started.
        if(!IAPManager.purchaseRemoveAds(this.removeAdsSucceed, this.removeAdsFailed)) {
            GameController.Instance.canvasGame.modalWindow.Show(I2.Loc.ScriptLocalization.Get("modal_bad_internet_connection"),
                                                                null,
                                                                I2.Loc.ScriptLocalization.Get("modal_ok"),
                                                                null,
                                                                null,
                                                                null,
                                                                new Color(1f, 0.26f, 0.52f, 1f));
            return;
           
        }

        // A timeout coroutine starts alongside the waiting panel, so purchaseTimeout can hide the
        // panel if no callback arrives.
        StartCoroutine(IAPManager.WaitTimeout(this.purchaseTimeout));
        GameController.Instance.canvasGame.waitingPanel.Show();
    }

    public void OnSendFeedBack() {
        Rate();
    }

    public void Rate() {
        // The rated flag is set and saved now; the URL opens 0.1 seconds later.
        this.Invoke("RateURL", 0.1f);
        SaveManager.playersDataSave.alreadyRated = true;
        SaveManager.Instance.playersData.SaveData();
    }

    private void RateURL() {
        Application.OpenURL(SaveManager.rateURL);
    }

    /// <summary>
    /// Shared by purchase and restore. It only hides the waiting panel, so a late callback still
    /// runs as usual.
    /// </summary>
    public void purchaseTimeout() {
        Debug.Log("Restore timeout");
        GameController.Instance.canvasGame.waitingPanel.Hide();
    }

    //for remove ads
    private void removeAdsSucceed(string productID) {
        // Plays the buy sound, hides the waiting panel and disables remove ads for the rest of
        // this screen's life.
        GameController.Instance.audioController.playAudio(null, buySoundClip, true);
        GameController.Instance.canvasGame.waitingPanel.Hide();
        this.removeAdsButton.interactable = false;
        Debug.Log("Remove ads succeed");
    }

    private void removeAdsFailed() {
        GameController.Instance.canvasGame.waitingPanel.Hide();
        Debug.Log("Remove ads failed");
    }

    //restoring purchases
    public void OnRestorePurchases() {
        // Uses the same guard and connection handling as OnRemoveAds, and also clears the
        // once-only sound flag before the timeout starts.
        if(IAPManager.inProcess) {
            return;
        }

        if(!IAPManager.restorePurchases(this.RestoreSucceed, this.RestoreFailed)) {
            GameController.Instance.canvasGame.modalWindow.Show(I2.Loc.ScriptLocalization.Get("modal_bad_internet_connection"),
                                                                null,
                                                                I2.Loc.ScriptLocalization.Get("modal_ok"),
                                                                null,
                                                                null,
                                                                null,
                                                                new Color(1f, 0.26f, 0.52f, 1f));
            return;
           
        }

        Debug.Log("Start restore");

        soundRestorePlayed = false;
        StartCoroutine(IAPManager.WaitTimeout(this.purchaseTimeout));
        GameController.Instance.canvasGame.waitingPanel.Show();
    }

    /// <summary>
    /// May run once per restored product. Remove ads is disabled whenever its full product id is
    /// reported, even after the first call, while the panel hide and the sound happen only on the
    /// first call.
    /// </summary>
    void RestoreSucceed(string productID) {
        if(productID == IAPManager.getFullProductID(IAPManager.removeAds)) {
            removeAdsButton.interactable = false;
        }
        if(soundRestorePlayed) {
            return;
        }
        Debug.Log("Restore suceed");
        GameController.Instance.canvasGame.waitingPanel.Hide();
       
        soundRestorePlayed = true;
        GameController.Instance.audioController.playAudio(null, buySoundClip, true);
    }

    void RestoreFailed() {
        GameController.Instance.canvasGame.waitingPanel.Hide();
        Debug.Log("Restore failed");
    }

    //credits screen

    public void OnCreditsPressed() {
        // Loads the prefab from Resources, registers HideCreditsCallback to run when the credits
        // close, parents the prefab under the game canvas and shows it after 0.15 seconds. The
        // field stays non-null until the credits object is destroyed.
        GameObject creditsPrefab = Resources.Load<GameObject>("CreditsScreen");
        this.creditsScreen = Instantiate(creditsPrefab).GetComponent<CGCreditsScreen>();
        this.creditsScreen.SetHideDeleagate(this.HideCreditsCallback);
        GameController.Instance.canvasGame.SetChild(this.creditsScreen.gameObject, false);
        this.creditsScreen.Invoke("Show", 0.15f);
    }

	/// <summary>
	/// Turns each listed object off and on again, which reruns its OnDisable and OnEnable handlers
	/// after the credits close.
	/// </summary>
	private void HideCreditsCallback() {
		if(RefreshGOList != null) {
			foreach (var go in RefreshGOList) {
				go.SetActive(false);
				go.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Escape acts as the back button only when the screen is not already closing, no modal window
	/// is active and the credits are not open. A destroyed credits object compares equal to null in
	/// Unity, so closing the credits makes Escape work here again.
	/// </summary>
	void Update() {
		if(isClosing) {return;}
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(!GameController.Instance.canvasGame.modalWindow.gameObject.activeSelf) {
				if(creditsScreen == null) {
					this.OnButtonBackPressed();
				}
			} 
		} 

	}
}
