/*
 * Drives the end-of-run photo card: it plays the captured run frames, stamps the card when the run
 * was a high score, and shares the capture. Show resets the card and starts the frame animation,
 * and tapping or the buttons enlarge it, shrink it or share it. A multi-frame capture is encoded
 * to a GIF file, uploaded to Giphy, looked up by id for a short URL and then shared. That URL is
 * cached in giffMagicURL until the next Show, so repeat shares skip the upload, and a failure at
 * any step only closes the loading panels.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class CGDeathPhoto : MonoBehaviour
{
    Animator theAnimator;
    public GameObject splashGO;
    public GameObject stampGO;
    public ParticleSystem stampParticles;
    public AudioClip takePhoto;
    public AudioClip stamp;
    Image stampImage;
    public ImageAnimator imageAnimator;

    /// <summary>
    /// Path in persistent storage that each GIF encode overwrites and that the share call gets as
    /// the local file.
    /// </summary>
    public RectTransform deathPhoto;

    [SerializeField]
    private CGLoadingPanel LoadingPanel;

    GifEncoder.AnimatedGifEncoder giffEncoder;
    string gifFilePath;
    /// <summary>
    /// Short GIF URL from the last successful lookup; cleared by Show, so only shares of the same
    /// card reuse it.
    /// </summary>
    string giffMagicURL;
    
    [SerializeField]
    private Button shareButton;

	[SerializeField]
	private Button minimiseButton;

	public Sprite autosplitBanner;
	
    private void Awake ()
    {
        imageAnimator.SetTextureSource(GameController.Instance.screenCapture);
        stampImage = stampGO.GetComponent<Image>();

        theAnimator = GetComponent<Animator>();

        gifFilePath = System.IO.Path.Combine(Application.persistentDataPath, "dGiff.gif");

        HideSplash();
    }

    private void HideSplash ()
    {
        splashGO.SetActive(false);
    }

    private void ShowSplash()
    {
        splashGO.SetActive(true);
    }
    
    private void PlaySFX ()
    {
        // Sound, particles and the splash are all suppressed while a gift or rating overlay is up
        // (see isOverlayed).
        if (!isOverlayed())
        {
            GameController.Instance.audioController.playAudio(gameObject, takePhoto, true);
        }
    }

    public void Show()
    {

        // Clearing the cached URL here makes the first share of every new card encode and upload
        // its own GIF.
        giffMagicURL = null;

        gameObject.SetActive(true);
        deathPhoto.gameObject.SetActive(true);

		if (!isOverlayed())
		{
			ShowSplash();
		}

        // The high-score flag picks both the stamp's visibility and which show clip runs; the
        // stamp sound and particles are public methods the clip can trigger.
        if(SaveManager.playersDataSave.isHighScore)
        {
            stampImage.enabled = true;
            theAnimator.Play("ShowDeathPhotoBestScore");
        }
        else
        {
            stampImage.enabled = false;
		    theAnimator.Play("ShowDeathPhoto");
        }

        LoadingPanel.Hide(0);

        // Frame 0 is set now and playback begins 0.1 s later through Invoke, so the card opens on
        // the first captured frame.
        imageAnimator.SetFrame(0);
        SetPhotoButtons(false);
        Invoke("BeginPhotoAnimation", 0.1f);
    }

    void BeginPhotoAnimation()
    {
        imageAnimator.StartAnimation();
    }

    public void Hide(bool animated)
    {
        if (animated)
        {
            theAnimator.Play("HideDeathPhoto");
        }
        else
        {
            gameObject.SetActive(false);
        }

		HideSplash();
    }

    public void PhotoImagePressed()
    {
        
        // Only the two hidden states on layer 0 count as small; in those a tap enlarges the card
        // and shows its buttons, and in any other state, including while it is enlarged, the tap
        // shares.
        if ((theAnimator.GetCurrentAnimatorStateInfo(0).IsName("HideDeathPhoto"))||(theAnimator.GetCurrentAnimatorStateInfo(0).IsName("HideDeathPhotoTap")))
        {
            theAnimator.Play("ShowDeathPhotoTap");

            SetPhotoButtons(true);
        }
        else
        {
            SharePicture();
        }
    }

	private void SetPhotoButtons(bool isGoingBig)
    {
        minimiseButton.gameObject.SetActive(isGoingBig);
        shareButton.gameObject.SetActive(isGoingBig);
	}

	public void ShareButtonPressed()
    {
        SharePicture();
    }

	public void MinimiseButtonPressed ()
    {
        if (theAnimator.GetCurrentAnimatorStateInfo(0).IsName("ShowDeathPhotoTap"))
        {
           
            theAnimator.Play("HideDeathPhotoTap");
            SetPhotoButtons(false);
        }        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MinimiseButtonPressed();
        }
    }
    
    private void SharePicture()
    {

        // Buffer count picks the path: above 1 the frames become a GIF, exactly 1 shares the
        // single texture with no file, and 0 does nothing.
        if (GameController.Instance.screenCapture.ScreenShotsBufferCount > 1)
        {
            //если не сгенерирован файл гифки, генерируем его

            if (string.IsNullOrEmpty(giffMagicURL))
            {
				

                GameController.Instance.canvasGame.waitingPanel.Show();

                LoadingPanel.Show(-1, null);
                // Progress steps along the upload chain are 0.1 here, 0.3 after encoding, 0.8 once
                // Giphy returns an id, and 1 when the URL arrives.
                LoadingPanel.SetLoadValue(0.1f, 0.01f);

                // Encoding starts 0.1 s later, after the waiting and loading panels have been
                // shown.
                Invoke("BeginCreateGiff", 0.1f);
			} else {

				 SPShareUtility.UploadCompleted(giffMagicURL);
				SocialController.Instance.ShareMedia(SaveManager.gameName, I2.Loc.ScriptLocalization.Get("mission_post_facebook_message") + " " + SaveManager.gameUrl, giffMagicURL, SaveManager.hashTags[0],
					GameController.Instance.screenCapture.GetTexture(0), gifFilePath, CompletedSharing, BeginShareCallBack);
			}            
        }
        else if(GameController.Instance.screenCapture.ScreenShotsBufferCount == 1)
        { //если нету лишних кадров, то просто одна фоточка

            SocialController.Instance.ShareMedia(SaveManager.gameName, I2.Loc.ScriptLocalization.Get("mission_post_facebook_message") + " " + SaveManager.gameUrl, giffMagicURL, SaveManager.hashTags[0],
                GameController.Instance.screenCapture.GetTexture(0), null, CompletedSharing, BeginShareCallBack);
        }
    }


    /// <summary>
    /// Failure path for both the upload and the lookup: it closes both panels, leaves the URL empty
    /// so the next share retries, and shares nothing.
    /// </summary>
    void GiphyUploadFailed()
    {
        LoadingPanel.Hide(0);

        GameController.Instance.canvasGame.waitingPanel.Hide();
    }

	void BeginCreateGiff()
	{
        giffEncoder = new GifEncoder.AnimatedGifEncoder(gifFilePath);
        giffEncoder.SetDelay(60);

        // Every captured texture, from index 0 up to TexturesCount, becomes one frame in order,
        // each with the same delay.
        for(int i=0;i < GameController.Instance.screenCapture.TexturesCount();i++)
        {
            giffEncoder.AddFrame(GameController.Instance.screenCapture.GetTexture(i));
        }

        giffEncoder.Finish();

        LoadingPanel.SetLoadValue(0.3f, 0.01f);

        GameController.Instance.giphy.UploadGiff(gifFilePath, null, SaveManager.hashTags, SaveManager.gameUrl, UploadCompleted);
	
	}

	void BeginShareCallBack (NetworkType nType)
	{
	}

    /// <summary>
    /// A null result or an empty id counts as a failure; otherwise the id is looked up to get a
    /// shareable URL.
    /// </summary>
    void UploadCompleted(GiphyDotNet.Model.Results.GiphyUploadResult gResult)
    {        
        if(gResult != null)
        {
            if (!string.IsNullOrEmpty(gResult.data.id))
            {
                LoadingPanel.SetLoadValue(0.8f, 0.01f);

                Debug.Log("Up completed - " + gResult.data.id);

                GameController.Instance.giphy.GetGifById(gResult.data.id, GetGiffCompleted);
            }
            else
            {
                GiphyUploadFailed();
            }
        }
        else
        {
            GiphyUploadFailed();
        }
    }

	void GetGiffCompleted (GiphyDotNet.Model.Results.GiphyIdResult gResult)
    {
        if(gResult != null)
        {
			// The URL is cached before sharing so a later tap on the same card goes straight to
			// the share branch in SharePicture.
			if(!string.IsNullOrEmpty(gResult.data.bitly_gif_url))
            {
                LoadingPanel.SetLoadValue(1, 0.01f);
				giffMagicURL = gResult.data.bitly_gif_url;
				SPShareUtility.UploadCompleted(giffMagicURL);

				SocialController.Instance.ShareMedia(SaveManager.gameName,
					I2.Loc.ScriptLocalization.Get ("mission_post_facebook_message") + " " + SaveManager.gameUrl, giffMagicURL, SaveManager.hashTags [0],
					GameController.Instance.screenCapture.GetTexture (0), gifFilePath, CompletedSharing, BeginShareCallBack);


                LoadingPanel.Hide(0.2f);
				GameController.Instance.canvasGame.waitingPanel.Hide();
            }
            else
            {
                GiphyUploadFailed();
            }
        }
        else
        {
            GiphyUploadFailed();
        }
    }

	/// <summary>
	/// The card shrinks back after every share attempt; only a successful share counts toward the
	/// achievement.
	/// </summary>
	void CompletedSharing (bool succeed)
	{
        //переворачиваем карточку
        theAnimator.Play("HideDeathPhotoTap");
        SetPhotoButtons(false);

        if (succeed) {
			GameController.Instance.achievmentsManager.VideoShared();

		}
	}

    public void PlayStampAudio()
    {
        if (!isOverlayed())
        {
            GameController.Instance.audioController.playAudio(gameObject, stamp, true);
        }
    }

    public void PlayStampParticles()
    {
        if (!isOverlayed())
        {
            stampParticles.Play();
        }
    }

	private bool isOverlayed()
	{
		// True while the gift controller is active or a rating panel exists.
		return ((GameController.Instance.canvasGame.giftController.gameObject.activeSelf)||(GameController.Instance.canvasGame.ratePanel != null));
	}
}
