/*
 * Test screen for sharing. On start it records a short screen capture and logs whether the
 * Facebook and Twitter apps are present. Its button handlers then send that capture or a localized
 * message through the social controller or through raw Android share intents. Each handler writes
 * its step and the result to a debug text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareSocialTest : MonoBehaviour
{
    private ScreenCapture screenCapture;

    [SerializeField] private Text debugText;
    /// <summary>
    /// Picks which of the four Facebook variants the next OnPostFacebook call tries.
    /// </summary>
    private int sharingCounter;

    private void Start()
    {
        screenCapture = FindObjectOfType<ScreenCapture>();
        screenCapture.Init();
        screenCapture.StartRecording();
        // Capture stops after 0.2 seconds; Invoke finds StopRecording by its name string, so
        // renaming that method silently breaks the call.
        Invoke("StopRecording", 0.2f);
        // Reading these properties runs the installed-app checks, and SocialController caches
        // their results for later reads.
        Debug.LogError("FACEBOOK - " + SocialController.Instance.IsFacebookShareAvailable);
        Debug.LogError("TWITTER - " + SocialController.Instance.IsTwitterShareAvailable);
    }

    private void StopRecording()
    {
        screenCapture.StopRecording();
    }

    public void OnSharePicture()
    {
        debugText.text = "Share picture";
        // Passes a null url and a null content path; the texture is the capture's texture at index
        // 0, so the recording must have produced one.
        SocialController.Instance.SharePic("Autosplit", "Share text", null, "#HashTag", screenCapture.GetTexture(0), null, CompletedSharing);
    }

    public void OnShareMedia()
    {
        debugText.text = "Share media";
        SocialController.Instance.ShareMedia("Autosplit", "Share text", "www.google.com", "#HashTag", screenCapture.GetTexture(0), null, CompletedSharing);
    }

    public void OnPostFacebook()
    {
        sharingCounter++;
        // The counter cycles through 1 to 4: after 4 the increment gives 5, which wraps back to 1,
        // so four presses try every variant once.
        if (sharingCounter > 4)
            sharingCounter = 1;
        switch (sharingCounter)
        {
            case 1:
                debugText.text = "FBShare1";
                FBShare1(I2.Loc.ScriptLocalization.Get("mission_post_facebook_message"), SaveManager.gameUrl);
                break;
            case 2:
                debugText.text = "FBShare2";
                FBShare2(I2.Loc.ScriptLocalization.Get("mission_post_facebook_message"), SaveManager.gameUrl);
                break;
            case 3:
                debugText.text = "FBShare3";
                FBShare3(I2.Loc.ScriptLocalization.Get("mission_post_facebook_message"), SaveManager.gameUrl);
                break;
            case 4:
                debugText.text = "FBShare4";
                FBShare4(I2.Loc.ScriptLocalization.Get("mission_post_facebook_message"), SaveManager.gameUrl);
                break;
        }
    }

    public void OnPostTwitter()
    {
        debugText.text = "Post twitter";
        SocialController.Instance.PostTwitter(CompletedSharing);
    }

    private void CompletedSharing(bool succeed)
    {
        debugText.text = "Complete sharing - " + succeed;
    }

    /// <summary>
    /// Builds an Android ACTION_SEND intent that carries the message, the url and fixed tags as
    /// plain text, and opens it in a system chooser titled "Share Via" from Unity's current
    /// activity; the AndroidJava calls work only in an Android player.
    /// </summary>
    private void FBShare1(string text, string url)
    {
        var intentClass = new AndroidJavaClass("android.content.Intent");
        var intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text + "\n" + url + "\n#Autosplit @Jalnotia");
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        var chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", chooser);
    }

    private void FBShare2(string text, string url)
    {
    }

    /// <summary>
    /// Unlike FBShare1, the url goes under EXTRA_STREAM and the intent starts directly, with no
    /// chooser.
    /// </summary>
    private void FBShare3(string text, string url)
    {
        var intentClass = new AndroidJavaClass("android.content.Intent");
        var intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), url);
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

    private void FBShare4(string text, string url)
    {
        var intentClass = new AndroidJavaClass("android.content.Intent");
        var intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        // The message and url are joined with no separator and sent only under EXTRA_STREAM, with
        // no EXTRA_TEXT.
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), text + url);
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        var chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", chooser);
    }
}
