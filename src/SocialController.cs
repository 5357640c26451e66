/*
 * Single entry point for social sharing, found by a scene lookup. It checks once whether the
 * Facebook and Twitter apps are installed. It forwards picture, media, email, Facebook and Twitter
 * requests to the share utility or to the Facebook and Twitter controllers set in the inspector.
 */
using System;
using UnityEngine;

public class SocialController : MonoBehaviour {

    private static SocialController _instance = null;
    [SerializeField] private FBSocialController facebook;
    [SerializeField] private TWSocialController twitter;

    /// <summary>
    /// Null until first read; the installed check then runs once and its result is kept, so an app
    /// installed later is not seen.
    /// </summary>
    private bool? isFacebookInstalled;
    private bool? isTwitterInstalled;
    public bool IsTwitterShareAvailable
    {
        get
        {
            if (!isTwitterInstalled.HasValue)
                isTwitterInstalled = GameController.IsAppInstalled("com.twitter.android");
            return isTwitterInstalled.Value;
        }
    }
    public bool IsFacebookShareAvailable
    {
        get
        {
            // Either of the two Facebook package names counts as installed.
            if (!isFacebookInstalled.HasValue)
                isFacebookInstalled = GameController.IsAppInstalled("com.facebook.katana") || GameController.IsAppInstalled("com.facebook.android");
            return isFacebookInstalled.Value;
        }
    }
    public static SocialController Instance
    {
        get
        {
            // Requires a scene object named IOSSocialManager that has this component;
            // GameObject.Find returns null when there is none, and the GetComponent call then
            // throws.
            if (_instance == null)
                _instance = GameObject.Find("IOSSocialManager").GetComponent<SocialController>();
            return _instance;
        }
    }

    public void SharePic(string caption, string message, string url, string hashTags, Texture2D texture, 
        string contentPath, Action<bool> completeAction = null, Action<NetworkType> shareStartCallback = null)
    {
        SPShareUtility.SharePic(caption, message, url, hashTags, texture, contentPath, completeAction, shareStartCallback);
    }

    public void ShareMedia(string caption, string message, string url, string hashTags, Texture2D texture,
        string contentPath, Action<bool> completeAction = null, Action<NetworkType> shareStartCallback = null)
    {
        SPShareUtility.ShareMedia(caption, message, url, hashTags, texture, contentPath, completeAction, shareStartCallback);
    }

    public void SendEmail(string subject, string text, string adresses, Texture2D image, Action<bool> completeAction = null)
    {
        // A null image selects the mail overload without an attachment.
        if (image != null)
            SPShareUtility.SendMail(subject, text, adresses, image, completeAction);
        else
            SPShareUtility.SendMail(subject, text, adresses, completeAction);
    }

    public void ConnectFacebook(Action<bool> completeAction = null)
    {
        facebook.Connect(completeAction);
    }

    public void PostFacebook(string text, string url, Texture2D image, Action<bool> completeAction = null)
    {
        // Goes through PostNative, so the Facebook controller's init and login chain is not used
        // here.
        facebook.PostNative(text, url, image, completeAction);
    }

    public void PostTwitter(Action<bool> completeAction = null)
    {
        // Uses only the first saved hashtag, so hashTags needs at least one entry.
        PostTwitter(I2.Loc.ScriptLocalization.Get("mission_post_twitter_message"), SaveManager.gameUrl, SaveManager.hashTags[0], SaveManager.twitterLink, completeAction);
    }

    public void PostTwitter(string text, string url, string hashTags, string tagLink, Action<bool> completeAction = null)
    {
        // Example: text "Hi", url "u", hashTags "#a" and tagLink "l" give "Hi\nu\n#a l"; no url or
        // image is passed separately.
        twitter.PostNative(text + "\n" + url + "\n" + hashTags + " " + tagLink, null, null, completeAction);
    }
}
