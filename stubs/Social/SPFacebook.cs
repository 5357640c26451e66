// Stands in for the social plug-in's Facebook sign-in and posting: logs each call and reports success.
using System;
using UnityEngine;

/// <summary>
/// Each call raises its event with success before returning, whereas real Facebook sign-in and
/// posting answer later, after a dialog or a network reply.
/// </summary>
public class FB_Result {
    public bool IsSucceeded { get; private set; }
    public string Error { get; private set; }
    public FB_Result(bool succeeded, string error) { IsSucceeded = succeeded; Error = error; }
}

public class FB_PostResult : FB_Result {
    public FB_PostResult(bool succeeded, string error) : base(succeeded, error) { }
}

public class SPFacebook : SA_Singleton<SPFacebook> {
    public event Action OnInitCompleteAction;
    public event Action<FB_Result> OnAuthCompleteAction;
    public event Action<FB_PostResult> OnPostingCompleteAction;
    // The app loses focus while a dialog of the service is open.
    public event Action<bool> OnFocusChangedAction;
    public bool IsInited { get; private set; }
    public bool IsLoggedIn { get; private set; }

    public void Init() {
        Debug.Log("[Facebook] Init");
        IsInited = true;
        if (OnInitCompleteAction != null) OnInitCompleteAction();
    }

    public void Login() {
        Dialog("Login");
        IsLoggedIn = true;
        if (OnAuthCompleteAction != null) OnAuthCompleteAction(new FB_Result(true, null));
    }

    public void PostImage(string text, Texture2D image) {
        Dialog("Post image: " + text + " | image " + SPShareUtility.Describe(image));
        if (OnPostingCompleteAction != null) OnPostingCompleteAction(new FB_PostResult(true, null));
    }

    void Dialog(string what) {
        if (OnFocusChangedAction != null) OnFocusChangedAction(false);
        Debug.Log("[Facebook] " + what);
        if (OnFocusChangedAction != null) OnFocusChangedAction(true);
    }
}
