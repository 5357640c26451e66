/*
 * Records camera renders into a ring buffer of Texture2D frames and hands them out oldest first
 * through ITextureIterator. Init sizes the buffer from targetTexture and must run before
 * StartRecording. LateUpdate then renders and reads back a frame at a throttled rate until
 * StopRecording. With recordBeginning set, capture stops once the buffer is full; otherwise the
 * oldest frame is overwritten. ApplyTextures and AddTexture can stamp an overlay onto every stored
 * frame and upload the result.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ScreenCapture : MonoBehaviour, ITextureIterator
{
	private static ScreenCapture instance = null;
	public static ScreenCapture Instance
	{
		get
		{
			return instance;
		}
	}

	public bool initOnStart;
	public RenderTexture targetTexture;
	public bool useAlpha;
	public int EveryScreenRender = 1;
	private float CurrentScreenRender = 0;
	public bool recordBeginning = false;
	private int ScreenStartMarker = 0; 
	private int ScreenMarker = 0;
	public int ScreenShotsBufferCount = 1;
	private int screenShotWidth;
	private int screenShotHeight;
	private bool isRecording = false;
	private bool isFullFilled = false;
	private Texture2D[] screenShots;
	float screenDecKoef = 1;

	void Awake()
	{
		if (instance!=null)
		{
			Debug.LogError("More than 1 screen captures are on the scene");
		}
		instance = gameObject.GetComponent<ScreenCapture>();
		if(initOnStart)
			instance.Init();
	}
	
	public void Init()
	{
		UnAssignCameraTexture();
		screenShots = new Texture2D[ScreenShotsBufferCount];
		screenShotWidth = targetTexture.width;
		screenShotHeight = targetTexture.height;

		TextureFormat format = TextureFormat.ARGB32;
		if(!useAlpha)
			format = TextureFormat.RGB24;

		for(int i = 0; i<ScreenShotsBufferCount; i++)
		{
			screenShots[i] = new Texture2D(screenShotWidth, screenShotHeight, format, false);
		}
	}
	
	private Camera _theCamera;
	private Camera theCamera
	{ 
		get
		{
			if (_theCamera == null)
			{
				_theCamera = GetComponent<Camera>();
			}
			return _theCamera;
		}
	}

	private void UnAssignCameraTexture()
	{
		RenderTexture.active = null;
		theCamera.targetTexture = null;
	}

	public void StartRecording(float delay)
	{
		Invoke("StartRecording", delay);
	}

	public void StartRecording()
	{
		ScreenStartMarker = 0;
		ScreenMarker = ScreenStartMarker;
		isRecording = true;
		CurrentScreenRender = 0;
		isFullFilled = false;
		// Dividing 60 by the target frame rate scales the throttle step so that captures per
		// second stay the same: at 30 fps the step is 2. A negative target rate falls back to 1.
		screenDecKoef = 60f/Application.targetFrameRate;
		if(screenDecKoef <= 0)
		   	screenDecKoef = 1;
	}

	public void StopRecording()
	{
		isRecording = false;
		UnAssignCameraTexture();
	}

	void LateUpdate()
	{
		if (isRecording)
		if(!isFullFilled || !recordBeginning)
		{
			if (CurrentScreenRender <= 0)
			{
				theCamera.targetTexture = targetTexture;
				RenderTexture.active = targetTexture;
				theCamera.Render();
				// ReadPixels copies from RenderTexture.active into the texture's CPU-side pixels
				// only; they reach the GPU later through Apply.
				screenShots[ScreenMarker].ReadPixels(new Rect(0, 0, screenShotWidth, screenShotHeight), 0, 0, false);
				RenderTexture.active = null;
				theCamera.targetTexture = null;
				ScreenMarker = GetNextCycleIndex(ScreenMarker);
				if(isFullFilled)
					ScreenStartMarker = GetNextCycleIndex(ScreenMarker);

				if(ScreenMarker == 0)
					isFullFilled = true;
				CurrentScreenRender = EveryScreenRender;
			}
			// With EveryScreenRender 4 at 30 fps, a capture sets 4 and the step of 2.001 leaves
			// 1.999. The next frame leaves -0.002, and the frame after that captures again, giving
			// one capture every two frames.
			CurrentScreenRender -= screenDecKoef + 0.001f;
		}
	}

	int GetNextCycleIndex(int index)
	{
		index++;
		if (index >= ScreenShotsBufferCount)
			index = 0;
		return index;
	}

	int GetIndex(int index)
	{
		// Once the buffer is full, logical index 0 is the slot at ScreenMarker, which holds the
		// oldest frame. With 5 slots and marker 2, index 0 maps to slot 2 and index 4 maps to slot
		// 1.
		if (isFullFilled)
			index += ScreenMarker;
		if (index >= ScreenShotsBufferCount)
			index -= ScreenShotsBufferCount;
		
		return index;
	}

	public void ApplyTextures(Texture2D textureCombine = null, int offsetY = 40)
	{
		StartCoroutine(ApplyTexturesFramed(textureCombine, offsetY));
	}

	IEnumerator ApplyTexturesFramed(Texture2D textureCombine, int offsetY)
	{
		int i = 0;
		while(i < TexturesCount())
		{
			Texture2D tex = GetTexture(i);
			if(textureCombine!=null)
				CombineFramesWithTexture(tex, textureCombine, offsetY);
			tex.Apply(false);
			// Waits for the end of the frame between stored frames, so each one is overlaid and
			// uploaded in a separate rendered frame.
			yield return new WaitForEndOfFrame();
			++i;
		}
	}

	public void AddTexture(Texture2D textureCombine, int posX, int posY)
	{
		if(textureCombine==null)
		{
			Debug.LogError("[ScreenCapture] Texture combine is null");
			return;
		}
		for (int i = 0; i < TexturesCount(); i++)
		{
			Texture2D tex = GetTexture(i);
			CombineFramesWithTexture(tex, textureCombine, posX, posY);
			tex.Apply(false);
		}
	}

	void CombineFramesWithTexture(Texture2D tex, Texture2D textureCombine, int offsetX, int offsetY)
	{	
		for (int x = 0; x < textureCombine.height; x++)
		{
			for (int y = 0; y < textureCombine.width; y++)
			{
				tex.SetPixel(y+offsetX, x + offsetY, textureCombine.GetPixel(y, x));
			}
		}
	}

	void CombineFramesWithTexture(Texture2D tex, Texture2D textureCombine, int offsetY)
	{
		int xcombined = 0;
		int ycombined = 0;
		for (int x = tex.height - 1; x >= 0; x--)
		{
			ycombined = 0;
			// Rows begin offsetY pixels below the top, where the overlay's top row lands; the
			// overlay is clipped to its own width and height. With a height of 100 and offsetY 40,
			// row 59 receives the overlay's top row.
			if(tex.height - x > offsetY)
			for (int y = 0; y < tex.width; y++)
			{
				if(xcombined - offsetY < textureCombine.height && ycombined < textureCombine.width)
				tex.SetPixel(y, x, textureCombine.GetPixel(ycombined, textureCombine.height-xcombined-1 + offsetY));
				ycombined++;
			}
			xcombined++;
		}
	}

	public int TexturesCount()
	{
		if(isFullFilled)
			return ScreenShotsBufferCount;
		else
			return ScreenMarker;
	}

	public Texture2D GetTexture(int index)
	{
		return screenShots[GetIndex(index)];
	}
}
