/*
 * Posts text and an image to Twitter by chaining init, authentication and posting through
 * SPTwitter events subscribed in Start. Post stores the text, image and callback, then starts at
 * whichever step the current state needs. Each completed step triggers the next, and a failed init
 * or auth reports false. Only one request is tracked, so a new call replaces the pending callback.
 */
using UnityEngine;

/**
 * This is simple wrapper on top of TW API
 * to simplefy it's use.
 */
public class TWSocialController : MonoBehaviour {


	private System.Action<bool> currentCallBackAction;
	private string postText;
	private Texture2D postImage;



	void Start() {

		SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction += OnPostingCompleteAction;
		SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction += OnAuthCompleteAction;
		SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction += OnInitCompleteAction;
	}
	
	
	// interface -------------------------------------

	public void PostNative(string text,string url, Texture2D image, System.Action<bool> completeAction) {
		// Goes through the share utility instead, bypassing the stored state and the event chain.
		SPShareUtility.TwitterShare(text, url, image, completeAction);
	}
	
	public void Post(string text, Texture2D image, System.Action<bool> completeAction) {

		postText = text;
		postImage = image;
		currentCallBackAction = completeAction;

		if(SA_Singleton<SPTwitter>.Instance.IsInited) {

			if(SA_Singleton<SPTwitter>.Instance.IsAuthed) {
				SA_Singleton<SPTwitter>.Instance.Post(text, image);
			} else {
				SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
			}
		} else {
			SA_Singleton<SPTwitter>.Instance.Init();
        }
	}

	public void PostWithAuth(string text, Texture2D image, System.Action<bool> completeAction) {
		currentCallBackAction = completeAction;

		// When SPTwitter is already initialised, the stored text and image are left unchanged and
		// the auth check is handed to SPTwitter.
		if(SA_Singleton<SPTwitter>.Instance.IsInited) {
			SA_Singleton<SPTwitter>.Instance.PostWithAuthCheck(text, image);
		} else {
			Post(text, image, completeAction);
		}
	}

	// Events Listeners -------------------------------------
	
	
	private void OnInitCompleteAction(TWResult result) {
		if(result.IsSucceeded) {
			SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
		} else {
			currentCallBackAction(false);
		}
	}


	private void OnAuthCompleteAction(TWResult result) {
		if(result.IsSucceeded) {
			// Posts the text and image stored by Post, which PostWithAuth does not update.
			SA_Singleton<SPTwitter>.Instance.Post(postText, postImage);
		} else {
			currentCallBackAction(false);
		}
	}
	
	private void OnPostingCompleteAction(TWResult result) {
		Debug.Log("TW Social Post complete - " + result.IsSucceeded);
		if(currentCallBackAction != null) {
			currentCallBackAction(result.IsSucceeded);
		}



	}
	
	
	
}
