// Replaces the Giphy hosting service: an upload is a copy under <data folder>/giphy, looked up by its id.
using System;
using System.IO;
using UnityEngine;

namespace GiphyDotNet {
    public static class GiphyHost {
        static string Folder { get { return Path.Combine(Application.persistentDataPath, "giphy"); } }

        public static string Upload(string filePath) {
            if (!File.Exists(filePath)) return null;
            string id = Guid.NewGuid().ToString("N").Substring(0, 12);
            Directory.CreateDirectory(Folder);
            File.Copy(filePath, Path.Combine(Folder, id + ".gif"));
            Debug.Log("[Giphy] Uploaded " + filePath + " as " + id);
            return id;
        }

        public static string UrlOf(string id) {
            if (string.IsNullOrEmpty(id)) return "";
            string file = Path.GetFullPath(Path.Combine(Folder, id + ".gif"));
            return File.Exists(file) ? "file://" + file : "";
        }
    }
}
