using UnityEngine;

using UnityEngine.UI;

#if EVERYPLAY_PRESENT
using Every;
#endif

public class CGEveryplayScreen : MonoBehaviour {

	public Image startRecordImage;
	public Image stopRecordImage;


	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void Show()
	{
		gameObject.SetActive(true);

		setRecordImages();
	}

	void setRecordImages()
	{
		startRecordImage.enabled = false;
		stopRecordImage.enabled = false;

		if (SaveManager.playersDataSave.AutoRecord) {
			stopRecordImage.enabled = true;
		} else {
			startRecordImage.enabled = true;
		}


	}

	public void onCloseButtonPressed()
	{
		Hide();
	}

	public void onShowLastVideoButtonPressed(){
		RecordingController.ShowLastVideo();
	}

	public void onShowEveryplayScreenButtonPressed ()
	{
		Everyplay.Show();
	}
}
