using System;
using UnityEngine;
using GiphyDotNet;
using GiphyDotNet.Model.Results;

// GIF hosting: uploads a file and looks its link up by id.
public class GiphyManager : MonoBehaviour {

    // Answers null when the upload failed.
    public void UploadGiff(string filePath, string userName, string[] tags, string sourceUrl, Action<GiphyUploadResult> callback) {
        string id = GiphyHost.Upload(filePath);
        GiphyUploadResult result = null;
        if (id != null) {
            result = new GiphyUploadResult();
            result.data.id = id;
        }
        callback(result);
    }

    // An unknown id answers an empty link.
    public void GetGifById(string id, Action<GiphyIdResult> callback) {
        GiphyIdResult result = new GiphyIdResult();
        result.data.bitly_gif_url = GiphyHost.UrlOf(id);
        callback(result);
    }
}
