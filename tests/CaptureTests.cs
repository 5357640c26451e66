/*
 * Tests cover the screen-capture frame buffer, the death-photo card that plays, uploads and shares
 * the recorded run, the GIF written from the buffer, the image animator, the screenshot camera and
 * ThreadSafeStore. Most tests call Run, which starts the world, paints each stepped frame in its
 * own red shade and ends the game. Frame and Frames then read that shade back from captured
 * textures, so each assertion can name frames by number. The static properties look up live
 * objects on every read, so they always see the current world.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Utilities;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Color = UnityEngine.Color;

public class CaptureTests
{
	const string Card = "Canvas/DeathPhoto";
	/// <summary>
	/// Looked up again on each use, so it follows the capture owned by whichever GameController
	/// instance is current.
	/// </summary>
	static ScreenCapture Capture => GameController.Instance.screenCapture;
	static CGDeathPhoto Photo => World.Get<CGDeathPhoto>(Card);
	static string State => World.Get<Animator>(Card).CurrentStateName;
	/// <summary>
	/// The local GIF path; the share log line and the file checks both expect this exact file.
	/// </summary>
	static string Gif => Path.Combine(Application.persistentDataPath, "dGiff.gif");
	/// <summary>
	/// Scans the whole log, so a share logged earlier in the same test also counts unless the log
	/// is cleared.
	/// </summary>
	static bool Shared => Engine.Log.Any(l => l.Contains("[Share] Share media"));

	// A run of `frames` frames, each captured in its own colour (red = 10 x frame), ended by a game over.
	static void Run(int frames, bool recordBeginning = false, int buffer = 0)
	{
		World.Start();
		// Set to 1 so each stepped frame is captured; the frame-number assertions below depend on
		// one capture per step.
		Capture.EveryScreenRender = 1;
		Capture.recordBeginning = recordBeginning;
		// With buffer 0 the default size is kept, which the ring-buffer cases expect to hold 10
		// frames.
		if (buffer > 0) { Capture.ScreenShotsBufferCount = buffer; Capture.Init(); }
		// The touch starts the game, so capture runs during the loop that follows.
		World.Do("call TouchController TouchController.OnTouchDown");
		for (int i = 0; i < frames; i++)
		{
			// Red channel = i*10/255, e.g. i = 12 gives 120/255, which Frame reads back as byte
			// 120 / 10 = 12; numbers up to 25 fit in a byte.
			Capture.GetComponent<Camera>().backgroundColor = new Color(i * 10 / 255f, 0, 0);
			Engine.Step(1 / 30f);
		}
		World.Do("call GameController GameController.EndGame true");
	}

	/// <summary>
	/// Integer division of pixel (0,0)'s red byte by 10 gives the frame number back.
	/// </summary>
	static int Frame(Texture t) => ((Color32)((Texture2D)t).GetPixel(0, 0)).r / 10;
	/// <summary>
	/// Lists frame numbers in the buffer's index order, 0 to TexturesCount - 1.
	/// </summary>
	static int[] Frames() => Enumerable.Range(0, Capture.TexturesCount()).Select(i => Frame(Capture.GetTexture(i))).ToArray();

	[Fact]
	public void DeathPhotoPlaysTheRunThenSharesItsGifLinkAndMinimises()
	{
		Run(13);
		RawImage shown = World.Get<RawImage>(Card + "/deathPhoto/Photo");
		// Samples the shown texture over 16 steps; Contains only requires the ten recorded frames
		// 3 to 12 to appear in order somewhere, whatever frame playback starts on.
		string played = string.Join(",", Enumerable.Range(0, 16).Select(_ => { Engine.Step(1 / 30f); return Frame(shown.texture); }));
		Assert.Contains("3,4,5,6,7,8,9,10,11,12", played);

		// The card shrinks after its show clip; a tap enlarges it, a tap on the enlarged card shares.
		Engine.Run(0.5f);
		Assert.Equal("HideDeathPhoto", State);
		World.Do("call " + Card + " CGDeathPhoto.PhotoImagePressed");
		Assert.Equal("ShowDeathPhotoTap", State);
		World.Do("call " + Card + " CGDeathPhoto.PhotoImagePressed");
		Assert.True(Commands.Find("Canvas/WaitingPanel").activeSelf);
		Engine.Run(0.2f);
		// Single fails unless exactly one file was uploaded into the giphy folder.
		string upload = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "giphy")).Single();
		Assert.Contains(Engine.Log, l => l.StartsWith("[Share] Share media") && l.Contains("file://" + upload) && l.Contains("file " + Gif));
		Assert.False(Commands.Find("Canvas/WaitingPanel").activeSelf);
		Assert.Equal("HideDeathPhotoTap", State);
		Assert.True(Commands.Find("Canvas/AchievmentNotify").activeSelf);

		// Tap enlarges, Escape minimises, tap + tap shares again with the same link and no new upload.
		World.Do("call " + Card + " CGDeathPhoto.PhotoImagePressed");
		Assert.Equal("ShowDeathPhotoTap", State);
		Assert.True(Commands.Find(Card + "/shareButton").activeSelf);
		World.Do("key Escape");
		Assert.Equal("HideDeathPhotoTap", State);
		Assert.False(Commands.Find(Card + "/minimiseButton").activeSelf);
		Engine.Log.Clear();
		World.Do("call " + Card + " CGDeathPhoto.PhotoImagePressed");
		World.Do("call " + Card + " CGDeathPhoto.ShareButtonPressed");
		Assert.Contains(Engine.Log, l => l.StartsWith("[Share] Share media") && l.Contains("file://" + upload));
		// Still one file after the second share: the earlier upload link is reused.
		Assert.Single(Directory.GetFiles(Path.GetDirectoryName(upload)));
	}

	[Fact]
	public void OneFrameBufferSharesTheStillFrameAtOnceWithoutGif()
	{
		Run(3, buffer: 1);
		Photo.PhotoImagePressed();
		// With a one-frame buffer the share carries a 160x90 still image and an empty file part,
		// so no GIF is written.
		Assert.Contains(Engine.Log, l => l.StartsWith("[Share] Share media") && l.EndsWith("image 160x90 | file "));
		Assert.False(File.Exists(Gif));
	}

	[Theory]
	[InlineData(13, false, 3, 10)] // full: the oldest frames overwritten, oldest first
	[InlineData(13, true, 0, 10)]  // record-beginning: the first frames kept
	[InlineData(4, false, 0, 4)]   // not full yet
	public void RingBufferGivesFramesOldestFirst(int frames, bool recordBeginning, int first, int count)
	{
		Run(frames, recordBeginning);
		// Example: 13 frames into 10 slots keeps frames 3 to 12 in that order.
		Assert.Equal(Enumerable.Range(first, count), Frames());
	}

	[Fact]
	public void OverlayIsDrawnOnEveryFrame()
	{
		Run(13);
		var overlay = new Texture2D(8, 8);
		// 8x8 overlay, green except its top row (y = 7), which is blue so the tests can tell which
		// way up it was drawn.
		for (int x = 0; x < 8; x++) for (int y = 0; y < 8; y++) overlay.SetPixel(x, y, y == 7 ? new Color(0, 0, 1) : new Color(0, 1, 0));
		Capture.ApplyTextures(overlay);
		Engine.Run(1);
		Capture.AddTexture(overlay, 100, 2);
		// F frame, O overlay, T overlay's top row: at 40 rows below the frame's top (row 49 of 90), and at (100, 2).
		System.Func<Texture2D, int, int, char> px = (t, x, y) => { Color c = t.GetPixel(x, y); return c.b > 0.5f ? 'T' : c.g > 0.5f ? 'O' : 'F'; };
		// At x = 0 the overlay covers rows 42 to 49, so row 50 and row 41 are frame, 49 is the top
		// row and 48 and 42 are overlay body.
		int[] ys = { 50, 49, 48, 42, 41 };
		for (int i = 0; i < 10; i++)
		{
			Texture2D t = Capture.GetTexture(i);
			Assert.Equal("FTOOF", new string(ys.Select(y => px(t, 0, y)).ToArray()));
			// (8, 49) is just right of the first overlay; (100, 2) and (107, 9) are the second
			// overlay's bottom-left and top-right corners; (108, 2) is just past its right edge.
			Assert.Equal("FOTF", new string(new[] { px(t, 8, 49), px(t, 100, 2), px(t, 107, 9), px(t, 108, 2) }));
			// Pixel (0,0) lies outside both overlays, so the frame number survives; i + 3 because
			// the first three frames were overwritten.
			Assert.Equal(i + 3, Frame(t));
		}
	}

	[Fact]
	public void GifHoldsTheRecordedFramesInOrderWithTheirDelay()
	{
		Run(13);
		Photo.PhotoImagePressed();
		Engine.Run(0.2f);
		using (var gif = SixLabors.ImageSharp.Image.Load<Rgba32>(Gif))
		{
			Assert.Equal(10, gif.Frames.Count);
			var frames = Enumerable.Range(0, 10).Select(i => gif.Frames[i]).ToList();
			Assert.All(frames, f => Assert.Equal(6, f.Metadata.GetGifMetadata().FrameDelay));
			// The GIF's frames, read by their top-left red value, must match the buffer's order.
			Assert.Equal(Frames(), frames.Select(f => f[0, 0].R / 10));
		}
	}

	[Fact]
	public void UploadWithoutIdKeepsTheCardRetryable()
	{
		// No frames are recorded, so the share does not go out, yet both panels close and the card
		// can be pressed again.
		Run(0);
		Photo.PhotoImagePressed();
		Assert.True(Commands.Find(Card + "/LoadingPanel").activeSelf);
		Engine.Run(0.2f);
		Assert.False(Shared);
		Assert.False(Commands.Find(Card + "/LoadingPanel").activeSelf);
		Assert.False(Commands.Find("Canvas/WaitingPanel").activeSelf);
		// Half a second of recording gives the second press frames to share.
		Capture.StartRecording();
		Engine.Run(0.5f);
		Capture.StopRecording();
		Photo.PhotoImagePressed();
		Engine.Run(0.2f);
		Assert.True(Shared);
	}

	[Fact]
	public void ImageAnimatorWrapsAndPausesBeforeRepeating()
	{
		Run(13);
		Engine.Run(0.2f);
		ImageAnimator anim = World.Get<ImageAnimator>(Card + "/deathPhoto/Photo");
		anim.SetFrame(0);
		anim.StartAnimation();
		int[] seen = Enumerable.Range(0, 45).Select(_ => { Engine.Step(1 / 30f); return Frame(anim.GetComponent<RawImage>().texture); }).ToArray();
		Assert.Equal(Enumerable.Range(3, 10), seen.Take(10));
		// Counts how long the last frame (12) stays shown before the animation starts again.
		int pause = seen.Skip(10).TakeWhile(f => f == 12).Count();
		Assert.InRange(pause, 29, 31); // RewindDelay 1 s at 30 frames a second
		// After the pause it restarts from the oldest frame.
		Assert.Equal(new[] { 3, 4 }, seen.Skip(10 + pause).Take(2));
	}

	[Fact]
	public void SocialTestScreenGetsTheScreenShotCamerasTexture()
	{
		World.Start();
		World.Do("call Canvas/SocialTest GameObject.SetActive true");
		Engine.Step(1 / 30f);
		Assert.Contains("Screen texture - 256x256", Engine.Log);
		// The screenshot camera is switched off again after delivering its texture.
		Assert.False(Commands.Find("ScreenShotCamera").activeSelf);
	}

	[Fact]
	public void ScreenShotPutsTheObjectOnTheLayerThenRestoresEachLayer()
	{
		World.Start();
		GameObject root = Commands.Find(Card), child = Commands.Find(Card + "/deathPhoto/Photo"), kept = Commands.Find(Card + "/LoadingPanel");
		child.layer = 2;
		kept.layer = 4;
		Commands.Find("MainCamera").transform.position = new Vector3(1, 2, 3);
		Commands.Find("ScreenShotCamera").GetComponent<Camera>().backgroundColor = Color.gray;
		Texture2D got = null;
		// Only root's subtree is moved to the named layer; kept is passed as an exception and
		// holds its own layer.
		World.Get<ScreenShotCamera>("ScreenShotCamera").MakeScreenShot("Shot", "UI", root, Commands.Find("MainCamera"), t => got = t, kept);
		// UI is the engine's built-in layer 5; kept stays on 4.
		Assert.Equal(new[] { 5, 5, 4 }, new[] { root.layer, child.layer, kept.layer });
		// The screenshot camera takes the main camera's position.
		Assert.Equal(new Vector3(1, 2, 3), Commands.Find("ScreenShotCamera").transform.position);
		// The callback runs only on a later frame, not inside MakeScreenShot.
		Assert.Null(got);
		Engine.Step(1 / 30f);
		Assert.Equal(256, got.width);
		Assert.Equal(Color.gray, got.GetPixel(10, 10));
		// Each object gets its own earlier layer back, not one shared value.
		Assert.Equal(new[] { 0, 2, 4 }, new[] { root.layer, child.layer, kept.layer });
		Assert.False(Commands.Find("ScreenShotCamera").activeSelf);
	}

	[Fact]
	public void ThreadSafeStoreCreatesAValueOncePerKeyAndKeepsIt()
	{
		int made = 0;
		// made counts factory calls, so the test can prove a value is built once per key.
		var store = new ThreadSafeStore<string, object>(k => { made++; return new object(); });
		object a = store.Get("a");
		object b = store.Get("b");
		Assert.Same(a, store.Get("a"));
		Assert.Same(b, store.Get("b"));
		Assert.NotSame(a, b);
		Assert.Equal(2, made);
	}

	[Fact]
	public void ThreadSafeStoreRaceKeepsTheFirstStoredValue()
	{
		var both = new Barrier(2);
		// The two-party barrier holds both tasks inside the factory together, so both build a
		// value; the 5000 ms timeout lets the test go on if only one arrives.
		var store = new ThreadSafeStore<int, object>(k => { both.SignalAndWait(5000); return new object(); });
		Task<object>[] gets = { Task.Run(() => store.Get(1)), Task.Run(() => store.Get(1)) };
		Task.WaitAll(gets);
		// Both callers must get the same object: only one of the two built values is kept.
		Assert.Same(gets[0].Result, gets[1].Result);
		Assert.Same(gets[0].Result, store.Get(1));
	}
}
