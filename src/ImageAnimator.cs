/*
 * Shows frames from an ITextureIterator on the sibling RawImage, one texture per EveryFrameAnimate
 * Update calls, looping with a pause of RewindDelay seconds after the last frame. SetTextureSource
 * must come before StartAnimation, which reads the frame count only once.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class ImageAnimator : MonoBehaviour {
	public int EveryFrameAnimate = 1;
	public float RewindDelay = 1;

	private float currentRewindDelay;
	private int currentFrame;
	private int framesCount;
	private int currentWaitFrame;
	private ITextureIterator TextureSource;
	private RawImage rImage;
	bool isAnimating = false;
	bool isAnimationOneFrame = false;

	void Awake () {
		rImage = GetComponent<RawImage>();
	}

	public void SetTextureSource(ITextureIterator tSource)
	{
		TextureSource = tSource;
	}

	public void StartAnimation()
	{
		currentRewindDelay = 0;
		isAnimating = true;
		currentWaitFrame = 0;
		framesCount = TextureSource.TexturesCount();
	}


	public void SetFrame(int frameN)
	{
		currentWaitFrame = 0;
		currentFrame = frameN;
		isAnimationOneFrame = true;
	}

	public void StopAnimation()
	{
		isAnimating = false;
	}

	void Update()
	{
		if (currentRewindDelay > 0)
		{
			currentRewindDelay -= Time.deltaTime;
		}
		else
			if (isAnimating || isAnimationOneFrame)
			{
				// The counter is reset to EveryFrameAnimate and then decremented below, so a value
				// of 2 shows a new texture on every second Update.
				if (currentWaitFrame == 0)
				{
					currentWaitFrame = EveryFrameAnimate;
					rImage.texture = TextureSource.GetTexture(currentFrame);
					currentFrame++;
					if (currentFrame >= framesCount)
					{
						currentFrame = 0;
						currentRewindDelay = RewindDelay;
					}
				}
				--currentWaitFrame;
				// A single-frame request from SetFrame is served once and then cleared.
				isAnimationOneFrame = false;
			}
	}
}
