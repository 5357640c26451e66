/*
 * Test screen with a button for each SocialController action. Start builds the post text and asks
 * for a screenshot, whose texture later arrives through screenDone and is attached to posts and
 * mail.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialTestController : MonoBehaviour {
	
	#region InspecterFields
	[SerializeField]
	ScreenShotCamera screenShotController;

	[SerializeField]
	Text DebugText;
	
	[SerializeField]
	string AppLink;
	#endregion // InspecterFields

	string postString;
	Texture2D postTexture;

	// Use this for initialization
	void Start () {
		postString = "Autosplit \n" + AppLink;
		// The screenshot arrives asynchronously; until screenDone runs, postTexture is null, so a
		// post goes without an image and SendEmail takes its no-attachment path.
		screenShotController.MakeScreenShot("Screen", "Default", gameObject, screenShotController.gameObject, screenDone);
	}

	void screenDone(Texture2D texture)
	{
		postTexture = texture;

		Debug.Log("Screen texture - " + texture.width + "x" + texture.height);
	}

	public void FBConnectPressed()
	{
		DebugText.text = "Face book connect";
		SocialController.Instance.ConnectFacebook(CallBackResult);
	}

	public void FBPostPressed()
	{
		DebugText.text = "Face book post";
		SocialController.Instance.PostFacebook(postString, null, postTexture, CallBackResult);
	}

	public void TWPostPressed()
	{
		DebugText.text = "Twitter post";
		SocialController.Instance.PostTwitter(CallBackResult);
	}

	public void SocialSharePressed()
	{
		DebugText.text = "Social share";
		SocialController.Instance.SharePic("Autosplit", postString, "share url", "#hashTag", postTexture, null);
	}

	public void EmailSharePressed()
	{
		DebugText.text = "Email share";
		SocialController.Instance.SendEmail("Autosplit", postString, "player@mail.example", postTexture);
	}

	/// <summary>
	/// Shared by the connect and post buttons to show the reported result.
	/// </summary>
	public void CallBackResult(bool result)
	{
		DebugText.text = "Operation complete. Result - " + result;
	}
}
