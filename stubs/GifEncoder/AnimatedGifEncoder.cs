// Stands in for the GIF encoder plug-in: writes a real animated GIF through ImageSharp.
using System;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

namespace GifEncoder {
    public class AnimatedGifEncoder {
        readonly string path;
        Image<Rgba32> gif;
        int delay;

        public AnimatedGifEncoder(string file) { path = file; }

        // Milliseconds between frames, for the frames added after it.
        public void SetDelay(int ms) { delay = (int)Math.Round(ms / 10f); }

        public void AddFrame(Texture2D texture) {
            int w = texture.width, h = texture.height;
            Color32[] source = texture.GetPixels32();
            var pixels = new Rgba32[w * h];
            // The texture's rows go bottom up, the GIF's top down.
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++) {
                    Color32 c = source[(h - 1 - y) * w + x];
                    pixels[y * w + x] = new Rgba32(c.r, c.g, c.b, c.a);
                }
            Image<Rgba32> image = Image.LoadPixelData(pixels, w, h);
            if (gif == null) gif = image;
            else { gif.Frames.AddFrame(image.Frames.RootFrame); image.Dispose(); }
            gif.Frames[gif.Frames.Count - 1].Metadata.GetGifMetadata().FrameDelay = delay;
        }

        // Writes the file, looping forever.
        public void Finish() {
            if (gif == null) return;
            gif.Metadata.GetGifMetadata().RepeatCount = 0;
            gif.SaveAsGif(path);
            gif.Dispose();
            gif = null;
        }
    }
}
