// Stands in for the GiphyDotNet client's result models (only the fields the game reads).
namespace GiphyDotNet.Model.Results {
    public class GiphyUploadResult {
        public UploadData data = new UploadData();
        public class UploadData { public string id; }
    }

    public class GiphyIdResult {
        public GifData data = new GifData();
        public class GifData { public string bitly_gif_url; }
    }
}
