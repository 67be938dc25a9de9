using System;
using System.Net.Http;
using System.Web;

/// <summary>
/// Resolves a YouTube id to the url of its first video/mp4 stream, or an empty string when there is
/// none or the request fails.
/// </summary>
public class YoutubeVideo {
    public iManager Manager;
    private static readonly HttpClient client = new HttpClient();

    public string RequestVideoURL(string youtube) {
        try {
            string info = client.GetStringAsync(Manager.YoutubeWebsite + "/get_video_info?video_id=" + youtube).Result;
            string map = HttpUtility.ParseQueryString(info)["url_encoded_fmt_stream_map"] ?? string.Empty;
            foreach(string entry in map.Split(',')) {
                var stream = HttpUtility.ParseQueryString(entry);
                if((stream["type"] ?? string.Empty).StartsWith("video/mp4")) return stream["url"] ?? string.Empty;
            }
        }
        catch(Exception) {
        }
        return string.Empty;
    }
}
