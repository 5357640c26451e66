/*
 * Turns mouse or touch drags into horizontal slider movement with inertia. While pressed, each
 * frame moves the slider by the scaled cursor change and stores that step. On release the average
 * of the stored steps becomes a coast that decays each frame. Once the coast has almost run out,
 * the slider eases toward the centre element.
 */
using UnityEngine;

using System.Collections.Generic;

#pragma warning disable 0168
public class SliderMenuItemsMove : MonoBehaviour {

	public SliderController sliderController;
	
	public float moveCoef = 0.05f;
	bool mouseDown = false;
	Vector3 prevMosePos;
	float startSliderPosX;
	float endSliderPosX;

	Queue<float> touchInertionQueue;
	
	float currentInertion = 0f;
	int inertionMaxCount = 6;
	float inertionSign;
	float inertionDecrease = 0.1f;

	
	void resetIntertion()
	{
		touchInertionQueue = new Queue<float>();
	}

	void addInertionValue(float val)
	{
		// The oldest value is dropped once the count reaches 5, so the queue holds at most four
		// recent steps.
		touchInertionQueue.Enqueue(val);

		if (touchInertionQueue.Count >= 5)
		{
			touchInertionQueue.Dequeue();
		}
	}

	float getInertionValue()
	{
		float summ = 0f;
		foreach (var val in touchInertionQueue)
			summ += val;

		return summ/ touchInertionQueue.Count;
	}


	public void OnMouseDown()
	{
		if (mouseDown)
		{
			return;
		}

		resetIntertion();
		startSliderPosX = sliderController.getBeginPos();
		endSliderPosX = sliderController.getEndPos();

		prevMosePos = Input.mousePosition;

		mouseDown = true;
		sliderController.OnMouseDown();
	}

	public void OnMouseUp()
	{
		float val = getInertionValue();
		// Example: recent steps averaging -3 give an inertia of 3 with sign -1. An average of 7
		// would be clamped to 5, which then takes 45 frames at 0.1 per frame to fall below 0.5.
		currentInertion = Mathf.Abs(val);
		inertionSign = Mathf.Sign(val);
		sliderController.SetIsRightMove(inertionSign > 0);
		
		sliderController.OnMouseUp();
		
		if (currentInertion > 5f)
		{
			currentInertion = 5f;
		}
		
		mouseDown = false;
	}

	// Update is called once per frame
	void Update () {
		if (mouseDown)
		{
			Vector3 currentMousePos = Input.mousePosition;
			// A cursor moving left gives a positive step: moving from x 300 to 200 gives a step of
			// 100 × 0.05 = 5.
			float dx = (prevMosePos.x - currentMousePos.x) * moveCoef;
			prevMosePos = currentMousePos;

			UpdateSliderpos(dx);

			addInertionValue(dx);
		}else
		{
			if (currentInertion > 0.05f)
			{
				// Below 0.5 the slide hands over to easing toward the next item in the move's
				// direction, a tenth of the remaining gap each frame, while the inertia runs out.
				if (currentInertion < 0.5f)
				{
					float dxCenter = sliderController.GetDXCenterElement();
					
					UpdateSliderpos(dxCenter / 10f);
				}else
				{
					
					float dxPe = currentInertion * inertionSign;
					
					UpdateSliderpos(dxPe);
				}

				// Every coasting frame, eased or not, spends one step of the inertia.
				currentInertion -= inertionDecrease;
			}else
			{
				float dxCenter = sliderController.GetDXCenterElement(true);
				
				UpdateSliderpos(dxCenter/10f, true);
			}
			
		}

	}


	void UpdateSliderpos(float dX, bool isMiddle = false)
	{
		float posX = sliderController.getNewPosX(dX);

		// A move that would land outside the begin/end range is dropped for that frame rather than
		// clamped.
		if (posX <= startSliderPosX
		    &&
		    posX >= endSliderPosX)
		{
			sliderController.updateElements(posX, changeScrollValue: true, isMiddle: isMiddle);
		}
	}
}
