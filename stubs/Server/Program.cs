// Local replacement for the servers that the app can't reach here, not their code: the catalogue
// website (/info.php, /videos.php), the YouTube Data API v3 (/youtube/v3/videos), YouTube's video
// info (/get_video_info) and blank placeholder thumbnails and videos. Every answer is computed from
// catalogue.txt: its first line is the catalogue's version, then one video a line,
// id~parent~child~minAge~maxAge~language~youtubeId~title~isoDuration~likes, where the title "-"
// marks a video that YouTube does not know.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class CatalogueServer {
    // A blank 1x1 PNG.
    static readonly byte[] placeholder = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/58BAwAI/AL+hc2rNAAAAABJRU5ErkJggg==");

    /// <summary>Usage: Server [port=8080] [salt=salt] [catalogue=catalogue.txt beside the program]</summary>
    static void Main(string[] args) {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        Start(port, args.Length > 1 ? args[1] : "salt", args.Length > 2 ? args[2] : Path.Combine(AppContext.BaseDirectory, "catalogue.txt"));
        Console.WriteLine("Serving on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string salt, string file) {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() => {
            while (listener.IsListening) {
                HttpListenerContext context = listener.GetContext();
                Task.Run(() => Answer(context, salt, file));
            }
        });
        return listener;
    }

    static void Answer(HttpListenerContext context, string salt, string file) {
        HttpListenerRequest request = context.Request;
        string[] lines = File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToArray();
        string[][] videos = lines.Skip(1).Select(l => l.Split('~')).ToArray();
        string host = "http://" + request.Url.Authority;
        string path = request.Url.AbsolutePath, answer = string.Empty;
        byte[] body = null;
        int status = 200;

        if (path == "/info.php")
            answer = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "|" + lines[0].Trim();
        else if (path == "/videos.php") {
            // The token is Encrypt(timestamp + "~" + MD5(salt + timestamp)); a wrong one gets an empty answer.
            try {
                string[] token = HashGenerator.Decrypt(request.QueryString["info"] ?? string.Empty).Split('~');
                if (token.Length == 2 && token[1] == HashGenerator.MD5(salt + token[0]))
                    answer = string.Join("|", videos.Select(v => string.Join("~", v.Take(6)) + "~" + HashGenerator.Encrypt(v[6])));
            }
            catch (Exception) {
            }
        }
        else if (path == "/youtube/v3/videos") {
            string[] v = Known(videos, request.QueryString["id"]);
            answer = JsonSerializer.Serialize(new {
                items = v == null ? new object[0] : new object[] { new {
                    id = v[6],
                    snippet = new { title = v[7], thumbnails = new { medium = new { url = host + "/vi/" + v[6] + "/mqdefault.png", width = 320, height = 180 } } },
                    contentDetails = new { duration = v[8] },
                    statistics = new { likeCount = v[9] }
                } }
            });
        }
        else if (path == "/get_video_info") {
            string[] v = Known(videos, request.QueryString["video_id"]);
            if (v == null) answer = "status=fail&errorcode=150&reason=" + HttpUtility.UrlEncode("This video is unavailable.");
            else {
                string webm = "type=" + HttpUtility.UrlEncode("video/webm; codecs=\"vp8.0, vorbis\"") + "&url=" + HttpUtility.UrlEncode(host + "/videoplayback/" + v[6] + ".webm");
                string mp4 = "type=" + HttpUtility.UrlEncode("video/mp4; codecs=\"avc1.42001E, mp4a.40.2\"") + "&url=" + HttpUtility.UrlEncode(host + "/videoplayback/" + v[6] + ".mp4");
                answer = "status=ok&video_id=" + v[6] + "&url_encoded_fmt_stream_map=" + HttpUtility.UrlEncode(webm + "," + mp4);
            }
        }
        else if (path.StartsWith("/vi/")) body = placeholder;
        else if (path.StartsWith("/videoplayback/")) body = new byte[0];
        else {
            status = 404;
            answer = "Not Found";
        }

        body = body ?? Encoding.UTF8.GetBytes(answer);
        context.Response.StatusCode = status;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    /// <summary>The catalogue's row for a YouTube id that YouTube knows, or null.</summary>
    static string[] Known(string[][] videos, string youtube) {
        return videos.FirstOrDefault(v => v[6] == youtube && v[7] != "-");
    }
}
