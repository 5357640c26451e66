// Stands in for the social plug-in's Twitter sign-in and posting: logs each call and reports success.
using System;
using UnityEngine;

/// <summary>
/// Each call succeeds and raises its event before returning, whereas real Twitter sign-in and
/// posting answer later.
/// </summary>
public class TWResult {
    public bool IsSucceeded { get; private set; }
    public TWResult(bool succeeded) { IsSucceeded = succeeded; }
}

public class SPTwitter : SA_Singleton<SPTwitter> {
    public event Action<TWResult> OnTwitterInitedAction, OnAuthCompleteAction, OnPostingCompleteAction;
    public bool IsInited { get; private set; }
    public bool IsAuthed { get; private set; }

    public void Init() {
        Debug.Log("[Twitter] Init");
        IsInited = true;
        if (OnTwitterInitedAction != null) OnTwitterInitedAction(new TWResult(true));
    }

    public void AuthenticateUser() {
        Debug.Log("[Twitter] Authenticate user");
        IsAuthed = true;
        if (OnAuthCompleteAction != null) OnAuthCompleteAction(new TWResult(true));
    }

    public void Post(string text, Texture2D image) {
        Debug.Log("[Twitter] Post: " + text + " | image " + SPShareUtility.Describe(image));
        if (OnPostingCompleteAction != null) OnPostingCompleteAction(new TWResult(true));
    }

    // Signs in on the way when needed, then posts.
    public void PostWithAuthCheck(string text, Texture2D image) {
        if (!IsAuthed) { Debug.Log("[Twitter] Authenticate user"); IsAuthed = true; }
        Post(text, image);
    }
}
