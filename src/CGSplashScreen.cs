/*
 * Splash overlay that replays ShowSplash from its first frame and keeps two optional callbacks.
 * SplashLoad runs the load action and SplashFinished runs the finished action, each skipped when
 * null, and every Show replaces both.
 */
using System;
using UnityEngine;

public class CGSplashScreen : MonoBehaviour
{
	private Animator theAnimator;

	private Action finishedAction;

	private Action loadAction;

	public GameObject contentGO;

	private void Awake()
	{
		theAnimator = GetComponent<Animator>();
	}

	public void Show(Action finishedAction = null, Action loadAction = null)
	{
		gameObject.SetActive(true);
		// After 0.05 s, stops the camera's gray death effect so the splash is shown in color.
		Invoke("CameraMakeColor", 0.05f);
		this.finishedAction = finishedAction;
		this.loadAction = loadAction;
		theAnimator.Play("ShowSplash", 0, 0f);
	}

	private void CameraMakeColor()
	{
		GameController.Instance.vanDammeCamera.DeathGrayStop();
	}

	public void SplashLoad()
	{
		if (loadAction != null)
		{
			loadAction();
		}
	}

	public void SplashFinished()
	{
		if (finishedAction != null)
		{
			finishedAction();
		}
	}
}
