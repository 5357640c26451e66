// Stands in for the device's share sheet and mail composer: logs what it is given and reports success.
using System;
using UnityEngine;

/// <summary>
/// Every share and mail reports true to its completeAction before returning, and the share start
/// always names NetworkType.Other. A real share sheet or mail composer answers later and can be
/// cancelled.
/// </summary>
public enum NetworkType { Facebook, Twitter, Mail, Other }

public static class SPShareUtility {
    public static void SharePic(string caption, string message, string url, string hashTags, Texture2D texture,
        string contentPath, Action<bool> completeAction, Action<NetworkType> shareStartCallback) {
        Share("picture", caption, message, url, hashTags, texture, contentPath, completeAction, shareStartCallback);
    }

    public static void ShareMedia(string caption, string message, string url, string hashTags, Texture2D texture,
        string contentPath, Action<bool> completeAction, Action<NetworkType> shareStartCallback) {
        Share("media", caption, message, url, hashTags, texture, contentPath, completeAction, shareStartCallback);
    }

    public static void SendMail(string subject, string text, string adresses, Texture2D image, Action<bool> completeAction) {
        Done("Mail to " + adresses + ": " + subject + " | " + text + " | image " + Describe(image), completeAction);
    }

    public static void SendMail(string subject, string text, string adresses, Action<bool> completeAction) {
        Done("Mail to " + adresses + ": " + subject + " | " + text, completeAction);
    }

    public static void TwitterShare(string text, string url, Texture2D image, Action<bool> completeAction) {
        Done("Twitter: " + text + " | " + url + " | image " + Describe(image), completeAction);
    }

    public static void FacebookShare(string text, string url, Texture2D image, Action<bool> completeAction) {
        Done("Facebook: " + text + " | " + url + " | image " + Describe(image), completeAction);
    }

    // The link of the uploaded GIF, for the share that follows.
    public static void UploadCompleted(string url) {
        Debug.Log("[Share] Upload completed: " + url);
    }

    public static string Describe(Texture2D image) {
        return image == null ? "none" : image.width + "x" + image.height;
    }

    static void Share(string kind, string caption, string message, string url, string hashTags, Texture2D texture,
        string contentPath, Action<bool> completeAction, Action<NetworkType> shareStartCallback) {
        if (shareStartCallback != null) shareStartCallback(NetworkType.Other);
        Done("Share " + kind + ": " + caption + " | " + message + " | " + url + " | " + hashTags + " | image " + Describe(texture)
            + " | file " + contentPath, completeAction);
    }

    static void Done(string what, Action<bool> completeAction) {
        Debug.Log("[Share] " + what);
        if (completeAction != null) completeAction(true);
    }
}
