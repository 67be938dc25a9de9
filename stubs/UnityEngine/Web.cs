// Stand-in for the Unity engine, not Unity's own code: WWW as a real HTTP GET, and the texture and
// sprite that hold what they are given.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
    public class WWW {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        byte[] data = new byte[0];
        string err;

        public WWW(string url) { task = Fetch(url); }

        async Task Fetch(string url) {
            try {
                HttpResponseMessage response = await client.GetAsync(url);
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) {
                err = e.Message;
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>Null on success; set on a failed request or an error status, while text still holds the body.</summary>
        public string error { get { return err; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }

        public void LoadImageIntoTexture(Texture2D tex) { tex.data = data; }
    }

    public class Texture2D : Object {
        public int width, height;
        public byte[] data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
            return new Sprite { texture = texture, rect = rect };
        }
    }
}
