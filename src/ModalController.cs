/*
 * Shows a reusable modal with a caption, an optional image and up to two buttons, all tinted with
 * one colour. Show stores each button's action. Pressing a button runs its action and then hides
 * the modal. Escape hides it after 0.1 s without running any action. isClosing makes Escape act
 * once per showing and is cleared by Show.
 */
using UnityEngine;
using System;
using I2.Loc;
using UnityEngine.UI;


using TMPro;

public class ModalController : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI caption;
    [SerializeField]
    private TextMeshProUGUI buttonLeftText;
    [SerializeField]
    private TextMeshProUGUI buttonRightText;
    [SerializeField]
    private Button buttonLeft;
    [SerializeField]
    private Button buttonRight;
    [SerializeField]
    private Image contentImage;
	[SerializeField]
    private Image backImage;

    private Action leftButtonAction;
    private Action rightButtonAction;

    private bool isClosing = false;

    public void Show(string caption, string buttonLeftText, string buttonRightText, Sprite contentImage, Action leftButtonAction, Action rightButtonAction, Color showColor)
    {
        isClosing = false;
        // A null sprite hides the image object instead of leaving the previous sprite on screen.
        if (contentImage == null)
        {
            this.contentImage.gameObject.SetActive(false);
        }
        else
        {
            this.contentImage.gameObject.SetActive(true);
            this.contentImage.sprite = contentImage;
        }
        gameObject.SetActive(true);
        this.caption.text = caption;
		backImage.color = showColor;
        this.buttonLeftText.color = showColor;
        this.buttonRightText.color = showColor;

        // Passing null text hides that button and clears its action, so a stale callback from an
        // earlier showing cannot run.
        if (buttonLeftText != null)
        {
            this.buttonLeft.gameObject.SetActive(true);
            this.buttonLeftText.text = buttonLeftText;
            this.leftButtonAction = leftButtonAction;
        }
        else
        {
            this.buttonLeft.gameObject.SetActive(false);
            this.leftButtonAction = null;
        }

        if (buttonRightText != null)
        {
            this.buttonRight.gameObject.SetActive(true);
            this.buttonRightText.text = buttonRightText;
            this.rightButtonAction = rightButtonAction;
        }
        else
        {
            this.buttonRight.gameObject.SetActive(false);
            this.rightButtonAction = null;
        }
    }

    public void ButtonLeftPressed()
    {
        if (leftButtonAction != null)
        {
            leftButtonAction();
        }
        // Hide runs after the action, so an action that calls Show again is immediately hidden.
        Hide();
    }

    public void ButtonRightPressed()
    {
        if (rightButtonAction != null)
        {
            rightButtonAction();
        }
        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }


    void Update()
    {
        if (!isClosing && Input.GetKeyDown(KeyCode.Escape))
        {
            isClosing = true;
            // The flag prevents repeated Escape presses during the 0.1 s delay from scheduling
            // extra hides.
            Invoke("Hide", 0.1f);
        }
    }
}
