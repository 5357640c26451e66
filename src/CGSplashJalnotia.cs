/*
 * Shows a second splash image; timeSpriteChange2 seconds later it starts the game's splash screen,
 * destroys this object and unloads assets no longer referenced.
 */
using UnityEngine;
using UnityEngine.UI;

public class CGSplashJalnotia : MonoBehaviour
{
	[SerializeField]
	private float timeSpriteChange1;

	[SerializeField]
	private float timeSpriteChange2;

	[SerializeField]
	private Image image2;

	public void Launch()
	{
		image2.gameObject.SetActive(true);
		Invoke("HideDelayed", timeSpriteChange2);
	}

	private void HideDelayed()
	{
		GameController.Instance.StartSplash();
		GameController.Instance.canvasGame.splashScreen.Show();
		Destroy(gameObject);
		Resources.UnloadUnusedAssets();
	}
}
