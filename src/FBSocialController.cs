/*
 * Runs a Facebook connect or image post as a chain of asynchronous steps: initialise the SDK if
 * needed, log in if needed, then either report success or post. Connect and Post store the
 * operation and a bool callback in shared fields and start the chain. OnInit, OnAuth and OnPosted
 * are subscribed in Start, and each picks the next step from those fields when its SDK event
 * arrives. Only one operation is tracked at a time, so a second call replaces the first call's
 * callback.
 */
using UnityEngine;

#pragma warning disable 0168
public class FBSocialController : MonoBehaviour {

	FBOperation currentOperation;
	System.Action<bool> currentCallBackAction;

	string postText;
	Texture2D postTexure;

	// Use this for initialization
	void Start ()
    {
		// The handlers are hooked up before Init so that this first init's completion reaches
		// OnInit; unless currentOperation is InitSDK, a successful init then goes straight on to
		// Login.
		SPFacebook.Instance.OnInitCompleteAction += OnInit;
		SPFacebook.Instance.OnAuthCompleteAction += OnAuth;
		SPFacebook.Instance.OnPostingCompleteAction += OnPosted;
		SPFacebook.Instance.OnFocusChangedAction += OnFocusChanged;
		SPFacebook.Instance.Init();
	}

	void FBChainStart()
	{
		Debug.Log("Chain start");
		Debug.Log("Is inited - " + SPFacebook.Instance.IsInited);

		if (SPFacebook.Instance.IsInited) {
			if(currentOperation == FBOperation.InitSDK)
			{
				CallCallbackDelegate(true);
				return;
			}
			if (!SPFacebook.Instance.IsLoggedIn)	{
				SPFacebook.Instance.Login();
			}else{
				
				// An operation that finds the user already logged in raises no init or auth event
				// and acts at once.
				if(currentOperation == FBOperation.Connect)
				{
					CallCallbackDelegate(true);
				}else
					SPFacebook.Instance.PostImage(postText, postTexure);
			}
		}else{
			
			SPFacebook.Instance.Init();
		}
	}

	void CallCallbackDelegate(bool result)
	{
		if (currentCallBackAction != null)
			currentCallBackAction(result);
	}


	void OnInit()
	{
		Debug.Log("Init completed. Is inited - " + SPFacebook.Instance.IsInited);
		if(currentOperation == FBOperation.InitSDK)
		{
			CallCallbackDelegate(SPFacebook.Instance.IsInited);
			return;
		}
		if (SPFacebook.Instance.IsInited) {
			SPFacebook.Instance.Login ();
		}else{
			CallCallbackDelegate(false);
		}
	}
	
	void OnAuth(FB_Result result)
	{
        Debug.Log("Auth completed. Is logged in - " + SPFacebook.Instance.IsLoggedIn);
		// Connect finishes as soon as auth returns, while any other operation posts only after a
		// successful login.
		if (currentOperation == FBOperation.Connect) {
			CallCallbackDelegate(SPFacebook.Instance.IsLoggedIn);
		}else{
			if (SPFacebook.Instance.IsLoggedIn) {
				SPFacebook.Instance.PostImage(postText, postTexure);
			}else{
				CallCallbackDelegate(false);
			}
		}
	}
	
	
	void OnPosted(FB_PostResult res) 
	{
		Debug.Log("FB Post completed. Result - " + res.IsSucceeded);
		if (!string.IsNullOrEmpty(res.Error)) {
			Debug.Log ("Post Error - "+res.Error);
		}
		CallCallbackDelegate(res.IsSucceeded);
	}

	/// <summary>
	/// Game time stops while the app is out of focus and resumes at normal speed when focus
	/// returns.
	/// </summary>
	void OnFocusChanged(bool focus) {
		if(!focus) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}


	public void Connect(System.Action<bool> completeAction)
	{
		currentOperation = FBOperation.Connect;
		currentCallBackAction = completeAction;
		Debug.Log("FB Connect");
		
		FBChainStart();
		
	}

	public void Post(string text, Texture2D image, System.Action<bool> completeAction)
	{
		currentOperation = FBOperation.Post;

		currentCallBackAction = completeAction;

		postText = text;
		postTexure = image;
		Debug.Log("FB Post");

		FBChainStart();
	}

	/// <summary>
	/// Shares through the share utility directly, without touching currentOperation or the init and
	/// login chain.
	/// </summary>
	public void PostNative (string text, string url, Texture2D image, System.Action<bool> completeAction)
	{
        SPShareUtility.FacebookShare(text, url, image, completeAction);
	}


}
