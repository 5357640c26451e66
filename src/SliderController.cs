using System;
using System.Collections.Generic;
using UnityEngine;

// Carousel base: lays the items out along x, moves them by a scroll value and tracks the item at
// the centre (x = 0 in this node's space).
public class SliderController : MonoBehaviour {

	// Product by key (enum value + 1).
	public Dictionary<int, GMProductInfo> itemTypesPInfos;
	public List<SliderItemController> itemNodes;

	public AnimationClip rotateClip;
	public AnimationClip scaleInClip;
	public AnimationClip scaleOutClip;
	public AnimationClip[] idleClips;
	public AnimationClip idleFreezeClip;

	public Canvas canvasPrefab;
	public Camera sliderCamera;

	public float itemsDist = 2f;
	public float beginItemPos;
	public float endItemPos;

	// (centre item's product, the product it depends on, whether the choice may be kept)
	public Action<GMProductInfo, GMProductInfo, bool> onSliderChanged;

	public SliderItemController prevClothestGO;

	float scrollPos;
	bool isRightMove;
	bool isDragging;

	// Enabled items first, each group in product order.
	public void SortItemNodes()
	{
		List<SliderItemController> sorted = itemNodes.FindAll(n => n.checkEnabled());
		sorted.AddRange(itemNodes.FindAll(n => !n.checkEnabled()));
		itemNodes = sorted;
	}

	// Puts every item on this node's layer, the one the slider camera renders.
	public void SetItemsLayer()
	{
		foreach (SliderItemController itemNode in itemNodes)
		{
			SetLayer(itemNode.transform, gameObject.layer);
		}
	}

	static void SetLayer(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		foreach (Transform child in t)
		{
			SetLayer(child, layer);
		}
	}

	public float getBeginPos()
	{
		return beginItemPos;
	}

	public float getEndPos()
	{
		return endItemPos;
	}

	public float getNewPosX(float dX)
	{
		return scrollPos + dX;
	}

	// Item i stands at its laid-out x minus pos, so pos = its laid-out x brings it to the centre.
	public void updateElements(float pos, bool changeScrollValue, bool isMiddle)
	{
		if (changeScrollValue)
		{
			scrollPos = pos;
		}

		SliderItemController closest = null;
		foreach (SliderItemController itemNode in itemNodes)
		{
			Vector3 start = itemNode.startRotateGOLocalPos;
			itemNode.Transform.localPosition = new Vector3(start.x - pos, start.y, start.z);
			if (closest == null || Mathf.Abs(start.x - pos) < Mathf.Abs(closest.Transform.localPosition.x))
			{
				closest = itemNode;
			}
		}
		if (closest == null)
		{
			return;
		}

		if (closest != prevClothestGO)
		{
			if (prevClothestGO != null)
			{
				prevClothestGO.ScaleOut();
			}
			closest.ScaleIn();
			prevClothestGO = closest;
			// Only an owned item may become the choice.
			if (onSliderChanged != null)
			{
				onSliderChanged(closest.itemInfo, closest.itemInfo.unlockPInfo, closest.checkEnabled());
			}
		}

		// Settled (or at the centre) and not held: the centre item spins.
		if ((isMiddle || Mathf.Abs(closest.Transform.localPosition.x) < 0.01f) && !isDragging)
		{
			Animation spin = closest.RotateGO.GetComponent<Animation>();
			if (!spin.isPlaying)
			{
				spin.Rewind(rotateClip.name);
				spin.Play(rotateClip.name);
			}
		}
	}

	// Distance that brings an item to the centre: the closest one, or else the next one in the
	// direction of the last move (so a flick never bounces back).
	public float GetDXCenterElement(bool closest = false)
	{
		if (itemNodes == null || itemNodes.Count == 0)
		{
			return 0f;
		}

		float best = float.MaxValue;
		float ahead = float.MaxValue;
		foreach (SliderItemController itemNode in itemNodes)
		{
			float x = itemNode.Transform.localPosition.x;
			if (Mathf.Abs(x) < Mathf.Abs(best))
			{
				best = x;
			}
			// A growing scroll value moves the items left, so the next one comes from the right.
			if ((isRightMove ? x >= 0f : x <= 0f) && Mathf.Abs(x) < Mathf.Abs(ahead))
			{
				ahead = x;
			}
		}
		return (closest || ahead == float.MaxValue) ? best : ahead;
	}

	// true: the scroll value was growing when the finger let go.
	public void SetIsRightMove(bool isRight)
	{
		isRightMove = isRight;
	}

	// A held carousel stops the centre item's spin until it settles again.
	public void OnMouseDown()
	{
		isDragging = true;
		if (prevClothestGO != null)
		{
			prevClothestGO.RotateGO.GetComponent<Animation>().Stop();
		}
	}

	public void OnMouseUp()
	{
		isDragging = false;
	}

	public void Unload()
	{
		onSliderChanged = null;
		prevClothestGO = null;
		itemTypesPInfos = null;
		scrollPos = 0f;
		sliderCamera.targetTexture = null;
	}
}
