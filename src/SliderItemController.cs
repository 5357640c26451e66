/*
 * One entry in a shop slider. Init links it to the displayed object's shop controller, a child
 * node that rotates, three animation clips and an info canvas. The slider then calls ScaleIn and
 * ScaleOut as the entry gains or loses focus. SetItemColor tints the object coloured, gray or
 * black according to its product info.
 */
using UnityEngine;
using TMPro;

#pragma warning disable 0184

public class SliderItemController : MonoBehaviour {
		
	public GameObjectShopController sceneObjectController;

    AnimationClip ScaleInAnimationClip;
    AnimationClip ScaleOutAnimationClip;
    AnimationClip RotateAnimationClip;

    Animation theAnimation;

    public GameObject RotateGO;
    public Vector3 startRotateGOLocalPos;

    Animation rotateAnimation;

    public GMProductInfo itemInfo;

    public Canvas itemCanvas;
    private TextMeshProUGUI[] canvasTexts;

    Transform transformCached; // cached transform


    /// <summary>
    /// Caches the transform on first read, so later reads skip the gameObject lookup.
    /// </summary>
    public Transform Transform
    {
        get
        {
            if (transformCached == null)
            {
                transformCached = gameObject.transform;
            }
            return transformCached;
        }
    }

	// Use this for initialization
	public void Init (GameObject _rotateGO, GameObjectShopController _heroShopController, AnimationClip _ScaleInAnimationClip, AnimationClip _ScaleOutAnimationClip, AnimationClip _rotateAnimationClip, GMProductInfo _itemInfo, Canvas _infoCanvas) {
        // This object and the rotate object must both already carry an Animation component; the
        // clips are added under their own names, which ScaleIn and ScaleOut later play by name.
        theAnimation = GetComponent<Animation>();
		sceneObjectController = _heroShopController;

        ScaleInAnimationClip = _ScaleInAnimationClip;
        ScaleOutAnimationClip = _ScaleOutAnimationClip;
        RotateAnimationClip = _rotateAnimationClip;
        RotateGO = _rotateGO;
        rotateAnimation = RotateGO.GetComponent<Animation>();
        theAnimation.AddClip(ScaleInAnimationClip, ScaleInAnimationClip.name);
        theAnimation.AddClip(ScaleOutAnimationClip, ScaleOutAnimationClip.name);
        theAnimation.AddClip(RotateAnimationClip, RotateAnimationClip.name);
        // Records this node's own local position; the slider may overwrite it after laying entries
        // out.
        startRotateGOLocalPos = transform.localPosition;

        itemInfo = _itemInfo;
        itemCanvas = _infoCanvas;
        canvasTexts = itemCanvas.GetComponentsInChildren<TextMeshProUGUI>();
        sceneObjectController.SetColored();
	}

    public void UpdateCanvasTexts()
    {
        if (canvasTexts != null)
        {
            foreach (TextMeshProUGUI tx in canvasTexts)
            {
                if (tx.gameObject.activeSelf)
                {
                    // Assigning an empty string and then the saved string makes each assignment a
                    // real change, so the text is set again with the same content; inactive texts
                    // are left alone.
                    string str = tx.text;
                    tx.text = string.Empty;
                    tx.text = str;
                }
            }
        }
    }

    public void SetItemColor()
    {
		if (checkEnabled())
        {
            sceneObjectController.SetColored();
        }
        else if (itemInfo == null || itemInfo.unlockPInfo == null)
        {
            // Gray when there is no product info or no unlock info; a disabled entry that has
            // unlock info goes black.
            sceneObjectController.SetGray();
        }
        else
        {
            sceneObjectController.SetBlack();
        }
    }

    public bool checkEnabled()
    {
		if (itemInfo != null && itemInfo.enabled)
        {
            return true;
        }
        return false;
    }

	public void ScaleIn()
	{
		theAnimation.Play(ScaleInAnimationClip.name);
		// Only enabled entries start their idle moves on focus, while ScaleOut idles every entry
		// and stops its rotation.
		if (checkEnabled()) {
			sceneObjectController.IdleMoves(0);
		}
	}

	public void ScaleOut()
	{
        theAnimation.Play(ScaleOutAnimationClip.name);
		sceneObjectController.Idle();
        rotateAnimation.Stop();
	}
}
