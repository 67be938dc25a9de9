/*
 * Drives a Unity video-browsing screen. It loads a saved user profile and a local video catalogue,
 * then groups the catalogue entries that pass the user's age and language check into parent and
 * child categories. It fills a fixed pool of video slots page by page with details fetched from
 * the YouTube Data API. Startup runs as a chain of coroutines: the user file, an optional settings
 * step, the catalogue file, a server refresh, then an ad whose routine ends by opening either
 * random videos or the parent category list, depending on User.Mode. The shared Busy flag makes
 * the loaders refuse a new fill while one is running, and LastVideosMin and LastVideoMax hold the
 * current page's bounds within a category's id list.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using SimpleJSON;

public class iManager : MonoBehaviour
{
    /// <summary>
    /// Its Loading flag is raised around file, server and ad work, and its LoadDatabase coroutine
    /// is awaited at startup and before random-mode ads.
    /// </summary>
    public ServerData Server;
    public SettingData Setting;

    //Video
    public GameObject PrefabVideo;
    public RectTransform ContentVideos;

    //Category
    public GameObject PrefabCategory;
    public RectTransform ContentCategory;

    //Utility
    public GameObject BtnPrev;
    public GameObject BtnNext;
    /// <summary>
    /// Index bounds into the current category's id list: LastVideosMin is the index of the first
    /// video placed on the page, and LastVideoMax is one past the last index examined.
    /// </summary>
    public int LastVideosMin = 0;
    public int LastVideoMax = 0;
    /// <summary>
    /// Opened by panel name ("Settings", "Parent", "Child", "Videos"); the paging routines toggle
    /// Menu.BtnPrev and Menu.BtnNext rather than the fields above.
    /// </summary>
    public MenuData Menu;
    public Text TextDebug;
    /// <summary>
    /// Set by paging, random loading and ads, and checked by every loader, which returns early
    /// while it is true.
    /// </summary>
    public bool Busy = false;
    public bool IsPlaying = false;
    public VideoData CurrentVideo;
    public YoutubeVideo Youtube;
    public GameObject PanelNotice;
    public Image ImgNotice;
    public Text TextNotice;

    /// <summary>
    /// Replaced in Awake by a random pick, then appended to each videos request.
    /// </summary>
    private string GoogleAPI = "YOUR_GOOGLE_API_KEY";
    public string GoogleWebsite = "https://www.googleapis.com";
    public string YoutubeWebsite = "https://www.youtube.com";
    /// <summary>
    /// Counts random pages; from the fourth page on, a page may be replaced by a catalogue refresh
    /// and an ad.
    /// </summary>
    private int pageCounter = 0;
    public bool FirstSetup = false;

    //callback
    private bool VideoFound = false;

    //database
    public TableUser User = new TableUser();
    /// <summary>
    /// Keyed by video ID; enumeration order decides the order of ids in VideosCategory.
    /// </summary>
    public Dictionary<int, TableVideo> Database = new Dictionary<int, TableVideo>();
    /// <summary>
    /// Key is "Parent|Child"; each list holds the ids of matching videos that pass UserCheck.
    /// </summary>
    public Dictionary<string, List<int>> VideosCategory = new Dictionary<string, List<int>>();
    public List<VideoData> Videos = new List<VideoData>();
    public List<TableThumbnail> Thumbnails = new List<TableThumbnail>();
    public TableCategory Category = new TableCategory();
    /// <summary>
    /// Maps each parent category to its distinct child names, in order of first appearance.
    /// </summary>
    public Dictionary<string, List<string>> Categories = new Dictionary<string, List<string>>();
    /// <summary>
    /// Pool of instantiated category buttons; FindCategory reuses one whose State is 0 before
    /// creating another.
    /// </summary>
    public List<CategoryData> CategoryList = new List<CategoryData>();

    //ads
    private DateTime adsTime = DateTime.Now;
    /// <summary>
    /// 2 for a rewarded ad, 1 for a plain one, -3 when the wait for readiness timed out, 0
    /// otherwise.
    /// </summary>
    private int adsState = 0;
    #region Setups

    void Awake()
    {
        string[] apiKeys = new string[] { "YOUR_GOOGLE_API_KEY_1", "YOUR_GOOGLE_API_KEY_2" };
        // The int overload of Random.Range excludes its maximum, so the index is 0 or 1.
        GoogleAPI = apiKeys[UnityEngine.Random.Range(0, apiKeys.Length)];
    }

    // Use this for initialization
    void Start()
    {
        Youtube = new YoutubeVideo();
        Youtube.Manager = this;

        // The slot pool is built once at its final size; slot index x in Videos matches the
        // on-screen order, because sibling index i + 1 places each slot after ContentVideos' first
        // child.
        for (int i = 0; i < User.MaxPerPage; i++)
        {
            GameObject obj = Instantiate(PrefabVideo, PrefabVideo.transform.position, Quaternion.identity);
            obj.transform.SetParent(ContentVideos);
            obj.transform.SetSiblingIndex(i + 1);
            VideoData data = obj.GetComponent<VideoData>();
            data.Clear();
            data.Active = false;
            this.Videos.Add(data);
        }

        StartCoroutine(startUpRoutine());
    }

    /// <summary>
    /// The order matters: LoadUser sets FirstSetup when no readable profile exists, and the wait
    /// loop holds until saveUserRoutine clears it after settings are saved. Only then are the local
    /// catalogue file, the server refresh and the startup ad run.
    /// </summary>
    IEnumerator startUpRoutine()
    {
        Server.Loading = true;
        yield return LoadUser();

        if (FirstSetup)
            Menu.Open("Settings");

        while (FirstSetup)
            yield return new WaitForSeconds(0.1f);

        yield return LoadDB();
        yield return Server.LoadDatabase();
        // The ad routine opens the first listing itself, so startup has no separate call for it.
        yield return Ads(true);
        Server.Loading = false;
    }
    #endregion Setups

    #region Category
    /// <summary>
    /// Passes when MinAge &lt;= Age &lt;= MaxAge and the languages match. With MinAge 3 and MaxAge
    /// 8, age 8 passes and age 9 fails on the inner test.
    /// </summary>
    public bool UserCheck(TableVideo video)
    {
        if (video.MinAge <= User.Age && video.Language == User.Language)
        {
            if (video.MaxAge < User.Age)
                return false;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first pooled button whose State is 0, with its list index stored in ID; if none
    /// is free, a new button is instantiated under ContentCategory. ID -1 on the prefab's component
    /// marks "none found".
    /// </summary>
    public CategoryData FindCategory()
    {
        CategoryData cat = PrefabCategory.GetComponent<CategoryData>();
        cat.ID = -1;

        int counter = -1;
        foreach (CategoryData data in CategoryList)
        {
            counter += 1;
            if (data.State == 0)
            {
                cat = data;
                cat.ID = counter;
                break;
            }
        }

        if (cat.ID == -1)
        {
            GameObject obj = Instantiate(PrefabCategory, PrefabCategory.transform.position, Quaternion.identity);
            CategoryData data = obj.GetComponent<CategoryData>();
            CategoryList.Add(data);
            cat = data;
            cat.transform.SetParent(ContentCategory);
        }

        cat.Active = true;
        return cat;
    }

    // Load Parent Categories
    public void LoadParent()
    {
        // One pass over Database builds both the parent-to-children map and the per-category id
        // lists. Children are deduplicated by a linear scan, and ids keep Database enumeration
        // order.
        if (Busy) return;
        ClearCategory();
        Categories.Clear();
        VideosCategory.Clear();

        foreach (TableVideo data in Database.Values)
        {
            if (UserCheck(data))
            {
                List<string> cat;
                if (Categories.TryGetValue(data.Category.Parent, out cat))
                {
                    bool listed = false;
                    foreach (string s in cat)
                    {
                        if (s == data.Category.Child)
                        {
                            listed = true;
                            break;
                        }
                    }

                    if (!listed) cat.Add(data.Category.Child);
                }
                else
                {
                    cat = new List<string>();
                    cat.Add(data.Category.Child);
                    Categories.Add(data.Category.Parent, cat);
                }

                List<int> vids;
                // For example, Parent "Music" and Child "Pop" give the key "Music|Pop", the same
                // form the paging routines build from Category.
                string fullCat = data.Category.Parent + "|" + data.Category.Child;
                if (VideosCategory.TryGetValue(fullCat, out vids))
                    vids.Add(data.ID);
                else
                {
                    vids = new List<int>();
                    vids.Add(data.ID);
                    VideosCategory.Add(fullCat, vids);
                }
            }
        }

        // One button per parent, marked State 1 so a tap on it can be told apart from a child
        // button (State 2).
        foreach (var pair in Categories)
        {
            CategoryData cat = FindCategory();
            cat.TextCategory.text = pair.Key;
            cat.State = 1;
        }

        Menu.Open("Parent");
    }

    public void ClearCategory()
    {
        // Resetting both bounds makes the next category's first page start at index 0.
        LastVideosMin = LastVideoMax = 0;
        foreach (CategoryData data in CategoryList)
        {
            data.Clear();
            data.Active = false;
        }
    }

    // Load Child Categories
    public void LoadCategory()
    {
        if (Busy) return;
        ClearCategory();

        // Category.Parent must be a key that LoadParent stored; otherwise the dictionary indexer
        // throws KeyNotFoundException.
        foreach (string child in Categories[Category.Parent])
        {
            CategoryData cat = FindCategory();
            cat.TextCategory.text = child;
            cat.State = 2;
        }

        Menu.Open("Child");
    }
    #endregion Category

    #region Video
    public void ClearVideos()
    {
        foreach (VideoData data in Videos)
        {
            data.Clear();
            data.Active = false;
        }
    }

    #region Official
    // Load Videos
    public void LoadVideosNext()
    {
        // The paging buttons are hidden first, so they stay hidden on an early return; the paging
        // routines re-show them when they finish.
        Menu.BtnPrev.SetActive(false);
        Menu.BtnNext.SetActive(false);

        string code = Category.Parent + "|" + Category.Child;
        // Nothing is loaded once the previous walk reached the end of the list; the code key must
        // exist in VideosCategory.
        if (LastVideoMax >= VideosCategory[code].Count) return;

        if (Busy) return;
        Busy = true;
        // Scrolls the list back to the top before the new page is filled.
        ContentVideos.localPosition = new Vector3(ContentVideos.localPosition.x, 0, ContentVideos.localPosition.z);
        ClearVideos();

        StartCoroutine(GetVideosNext(Category.Parent, Category.Child));
        Menu.Open("Videos");
    }

    // Load Videos
    public void LoadVideosPrev()
    {
        Menu.BtnPrev.SetActive(false);
        Menu.BtnNext.SetActive(false);

        // Returns when LastVideosMin is 1 or less, the same test that hides the previous button.
        if (LastVideosMin <= 1) return;
        if (Busy) return;
        Busy = true;
        ContentVideos.localPosition = new Vector3(ContentVideos.localPosition.x, 0, ContentVideos.localPosition.z);
        ClearVideos();

        StartCoroutine(GetVideosPrev(Category.Parent, Category.Child));
        Menu.Open("Videos");
    }

    // Thumbnails
    IEnumerator GetThumbnail()
    {
        int x = 0;
        for (int i = 0; i < Thumbnails.Count; i++)
        {
            if (Busy) break;
            TableThumbnail thumb = Thumbnails[i];
            WWW web = new WWW(thumb.URL);
            {
                yield return web;
                if (web != null && string.IsNullOrEmpty(web.error))
                {
                    Texture2D tex = new Texture2D(thumb.Width, thumb.Height);
                    web.LoadImageIntoTexture(tex);
                    Videos[x].Thumbnail.color = Color.white;
                    Videos[x].Thumbnail.sprite = Sprite.Create(tex, new Rect(0f, 0f, thumb.Width, thumb.Height), new Vector2(0.5f, 0.5f), 100);
                }
                else
                {
                    Videos[x].Thumbnail.color = Color.gray;
                    Videos[x].Thumbnail.sprite = Videos[x].DefaultSprite;
                }
            }

            Videos[x].TextLoadingImg.SetActive(false);
            x++;
        }
    }

    #region UI
    /// <summary>
    /// Fills slot x for one catalogue entry and waits for its thumbnail before finishing.
    /// VideoFound is set only when the user check passes, the response body is non-empty and all
    /// fields parse; every other path leaves the slot cleared and inactive. pos is stored as the
    /// slot's Pos.
    /// </summary>
    IEnumerator GetVideos(TableVideo video, int pos, int x)
    {
        Videos[x].Clear();
        Videos[x].Active = true;

        if (UserCheck(video))
        {
            // One request per video asks for the snippet, contentDetails and statistics parts of
            // that single id.
            string url = GoogleWebsite + "/youtube/v3/videos?id=" + video.Youtube + "&part=snippet,contentDetails,statistics&key=" + GoogleAPI;
            WWW web = new WWW(url);
            {
                yield return web;
                if (!string.IsNullOrEmpty(web.text))
                {
                    JSONNode data = JSON.Parse(web.text);
                    string thumbURL = string.Empty;
                    int width = 0;
                    int height = 0;

                    // Any missing field in the response, or an empty items array, lands in the
                    // catch, which hides the slot so it is not counted as a found video.
                    try
                    {
                        // Only the first item is read because the request asks for a single video id.
                        data = JSON.Parse(data["items"][0].ToString());
                        Videos[x].Pos = pos;
                        Videos[x].Data.Load(video);
                        Videos[x].TextTitle.text = (string)data["snippet"]["title"];
                        // The duration arrives as an ISO 8601 string such as "PT1H2M3S"; stripping
                        // "PT" and quotes and lowercasing gives "1h2m3s", which is split on 'h',
                        // then 'm', then 's' into "01:02:03"; a missing part stays "00".
                        string dur = data["contentDetails"]["duration"].ToString().Replace("PT", string.Empty).Replace("\"", string.Empty).ToLower();

                        string hour = "00";
                        string minute = "00";
                        string second = "00";
                        string[] hourArray = dur.Split('h');
                        string[] minArray = new string[2];
                        if (hourArray.Length > 1)
                        {
                            hour = hourArray[0];
                            dur = hourArray[1];
                        }
                        minArray = dur.Split('m');

                        // With no 'm' present the remainder is seconds only, so "45s" becomes
                        // "00:00:45".
                        if (minArray.Length > 1)
                        {
                            minute = minArray[0];
                            dur = minArray[1];
                        }
                        // For a duration such as "PT5M", splitting "5m" on 'm' gives "5" and an
                        // empty remainder, so seconds stay "00" and the result is "00:05:00".
                        if (dur.Length > 0) second = dur.Replace("s", string.Empty);

                        // Only single digits are padded; "12" stays as it is.
                        if (hour.Length == 1) hour = "0" + hour;
                        if (minute.Length == 1) minute = "0" + minute;
                        if (second.Length == 1) second = "0" + second;
                        Videos[x].TextDuration.text = hour + ":" + minute + ":" + second;
                        int like = 0;
                        // TryParse leaves 0 when the count is missing or not numeric. N0 adds
                        // group separators for the current culture, so 12345 shows as "12,345"
                        // under en-US.
                        int.TryParse((string)data["statistics"]["likeCount"], out like);
                        Videos[x].TextLikes.text = "Likes:\n" + like.ToString("N0");
                        // The medium thumbnail's width and height size both the texture and the
                        // sprite's rectangle.
                        string size = "medium";
                        int.TryParse((string)data["snippet"]["thumbnails"][size]["width"], out width);
                        int.TryParse((string)data["snippet"]["thumbnails"][size]["height"], out height);
                        thumbURL = (string)data["snippet"]["thumbnails"][size]["url"];
                    }
                    catch (Exception)
                    {
                        Videos[x].Clear();
                        Videos[x].Active = false;
                    }

                    // Still true only when the try block finished without throwing.
                    if (Videos[x].Active)
                    {
                        WWW www = new WWW(thumbURL);
                        {
                            yield return www;
                            if (www != null && string.IsNullOrEmpty(www.error))
                            {
                                Texture2D tex = new Texture2D(width, height);
                                www.LoadImageIntoTexture(tex);
                                Videos[x].Thumbnail.color = Color.white;
                                Videos[x].Thumbnail.sprite = Sprite.Create(tex, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f), 100);
                            }
                            else
                            {
                                Videos[x].Thumbnail.color = Color.gray;
                                Videos[x].Thumbnail.sprite = Videos[x].DefaultSprite;
                            }

                            Videos[x].TextLoadingImg.SetActive(false);
                            Videos[x].Busy = false;
                            // Set even when the thumbnail failed and the gray default is shown, so
                            // the slot still counts as filled.
                            VideoFound = true;
                        }
                    }
                }
                else
                {
                    Videos[x].Clear();
                    Videos[x].Active = false;
                }
            }
        }
        else
        {
            Videos[x].Clear();
            Videos[x].Active = false;
        }
    }

    /// <summary>
    /// Walks forward from LastVideoMax, and the slot index advances only when a video was placed,
    /// so rejected entries leave no gaps. With MaxPerPage 4, LastVideoMax 0 and index 1 rejected,
    /// slots get indexes 0, 2, 3 and 4, LastVideoMax becomes 5 and LastVideosMin becomes 0.
    /// </summary>
    IEnumerator GetVideosNext(string parent, string child)
    {
        Category.Child = child;
        Thumbnails.Clear();

        VideoFound = false;
        string code = parent + "|" + child;
        int x = 0;
        for (int i = LastVideoMax; i < VideosCategory[code].Count; i++)
        {
            int id = VideosCategory[code][i];
            yield return StartCoroutine(GetVideos(Database[id], i, x));

            if (VideoFound)
            {
                VideoFound = false;
                x++;
            }

            // Updated on every pass, rejected entries included, so the next page resumes after
            // everything already examined.
            LastVideoMax = i + 1;
            if (x == 1)
                LastVideosMin = Videos[0].Pos;
            else if (x >= User.MaxPerPage)
                break;
        }

        // The button states follow from the new bounds and the list length.
        if (LastVideosMin <= 1) Menu.BtnPrev.SetActive(false);
        else Menu.BtnPrev.SetActive(true);
        if (LastVideoMax >= VideosCategory[code].Count) Menu.BtnNext.SetActive(false);
        else Menu.BtnNext.SetActive(true);
        // Cleared after the walk whatever was found, which lets the next load start.
        Busy = false;
    }

    /// <summary>
    /// Walks backward from the video before LastVideosMin, filling slots from the last one down to
    /// zero so the page keeps its on-screen order.
    /// </summary>
    IEnumerator GetVideosPrev(string parent, string child)
    {
        Category.Child = child;
        Thumbnails.Clear();

        // Filling starts at the last slot and moves toward slot 0.
        VideoFound = false; int x = User.MaxPerPage - 1;

        string code = parent + "|" + child;
        // The walk goes on down to index zero while slots are left, so skipped videos are made up.
        for (int i = LastVideosMin - 1; i >= 0; i--)
        {
            int id = VideosCategory[code][i];
            yield return StartCoroutine(GetVideos(Database[id], i, x));

            if (VideoFound)
            {
                VideoFound = false;
                x--;
                // LastVideosMin follows the first video placed, and when the first slot from the
                // end is filled, one past its index becomes the new LastVideoMax for the
                // following next-page walk.
                LastVideosMin = i;
                if (x == User.MaxPerPage - 2)
                    LastVideoMax = i + 1;
            }

            // With MaxPerPage 3 and LastVideosMin 6, index 5 fills slot 2 and sets LastVideoMax to
            // 6, then index 4 fills slot 1 and index 3 fills slot 0. x then reaches -1 and
            // LastVideosMin ends at 3. If index 0 is passed first, the leading slots stay empty.
            if (x < 0)
                break;
        }

        if (LastVideosMin <= 1) Menu.BtnPrev.SetActive(false);
        else Menu.BtnPrev.SetActive(true);
        if (LastVideoMax >= VideosCategory[code].Count) Menu.BtnNext.SetActive(false);
        else Menu.BtnNext.SetActive(true);
        Busy = false;
    }
    #endregion UI
    #endregion Official

    #region Append
    #region Append-UI

    //Load Random Videos
    public void LoadRandomVideos()
    {
        // The same guard, scroll reset and slot clearing as the paging methods.
        if (Busy) return;
        Busy = true;
        ContentVideos.localPosition = new Vector3(ContentVideos.localPosition.x, 0, ContentVideos.localPosition.z);
        ClearVideos();

        StartCoroutine(randomVideosRoutine());
        Menu.Open("Videos");
    }

    IEnumerator randomVideosRoutine()
    {
        pageCounter++;
        // After the first three random pages, and once the ads cooldown has passed, the catalogue
        // is refreshed and an ad is shown; the ad then loads the page itself.
        if (pageCounter > 3 && adsTime < DateTime.Now)
        {
            yield return Server.LoadDatabase();
            yield return Ads(false);
            // The ad routine ends by calling LoadRandomVideos when Mode is "Randomize", so this
            // page stops here. adsTime is then 30 minutes ahead, so that next call fills normally.
            yield break;
        }

        Thumbnails.Clear();

        VideoFound = false;
        int x = 0;
        // There are at most Database.Count draws, and a key can be drawn again, so a page can end
        // with fewer than MaxPerPage slots filled; an empty Database fills none.
        for (int i = 0; i < Database.Count; i++)
        {
            // One of the catalogue's keys is drawn; a key already shown in a slot is set to 0,
            // and key 0 is always skipped.
            int id = System.Linq.Enumerable.ElementAt(Database.Keys, UnityEngine.Random.Range(0, Database.Count));
            foreach (VideoData data in Videos)
            {
                if (data.Data.ID == id)
                {
                    id = 0;
                    break;
                }
            }

            if (id > 0)
            {
                // The draw counter i is passed as Pos and also feeds the page bounds, so here they
                // count draws rather than list positions.
                yield return StartCoroutine(GetVideos(Database[id], i, x));

                if (VideoFound)
                {
                    VideoFound = false;
                    x++;
                }

                LastVideoMax = i + 1;
                if (x == 1)
                    LastVideosMin = i;
                else if (x >= User.MaxPerPage)
                    break;
            }
        }

        Busy = false;
    }
    #endregion Append-UI
    #endregion Append
    #endregion Video

    #region Ads
    public void Sponsor()
    {
        // The returned Coroutine is not awaited here.
        Ads(false);
    }

    /// <summary>
    /// Loading and Busy are raised before the routine starts, so other loaders return early during
    /// the wait; the Coroutine is returned so startup can yield on it.
    /// </summary>
    public Coroutine Ads(bool reward)
    {
        Server.Loading = true;
        Busy = true;
        return StartCoroutine(adsRoutine(reward));
    }

    IEnumerator adsRoutine(bool reward)
    {
        // The cooldown is taken from Clock.Local when each ad attempt starts, even when the ad is
        // skipped.
        adsTime = Clock.Local.AddMinutes(30);
        int cooldown = 0;
        // Waits up to about 15 seconds for the ads service to be ready; past that this ad is
        // skipped with adsState at -3, which is reset for the next ad.
        while (!UnityEngine.Advertisements.Advertisement.isInitialized || !UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
        {
            yield return new WaitForSeconds(1);
            cooldown += 1;
            if (cooldown > 15)
            {
                adsState = -3;
                reward = false;
                break;
            }
        }

        // A rewarded request records 2 and a plain one records 1 before the ad is shown.
        if (adsState != -3)
        {
            if (reward)
                adsState = 2;
            else
                adsState = 1;

            var options = new UnityEngine.Advertisements.ShowOptions
            {
                resultCallback = AdsCallback
            };

            // Show does not block this routine; the result arrives later in AdsCallback.
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
        }

        // The routine goes on right after Show, so the flags are reset and the next listing is
        // requested without waiting for the ad's result.
        Server.Loading = false;
        adsState = 0;

        // Busy must be false first, because both loaders return at once while it is set.
        Busy = false;
        if (User.Mode == "Randomize")
            LoadRandomVideos();
        else
            LoadParent();
    }

    /// <summary>
    /// Each result case takes no further action; the callback only lowers Loading and resets
    /// adsState.
    /// </summary>
    void AdsCallback(UnityEngine.Advertisements.ShowResult result)
    {
        Server.Loading = false;
        switch (result)
        {
            case UnityEngine.Advertisements.ShowResult.Failed:
                break;
            case UnityEngine.Advertisements.ShowResult.Finished:
                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                break;
        }
        adsState = 0;
    }
    #endregion Ads

    #region Analytics
    public void ToAnalytics()
    {
    }
    #endregion Analytics

    #region Notice
    /// <summary>
    /// Each call starts its own routine, so overlapping notices share the one panel and text.
    /// </summary>
    public void Notice(string txt)
    {
        StartCoroutine(noticeRoutine(txt));
    }

    private IEnumerator noticeRoutine(string txt)
    {
        PanelNotice.SetActive(true);
        // The image is hidden while a notice shows and enabled again when the panel closes.
        ImgNotice.enabled = false;
        TextNotice.text = txt;
        // The text fades to clear over the same 10 seconds the panel stays open, and is made
        // opaque again for the next notice.
        TextNotice.CrossFadeColor(Color.clear, 10, false, true);
        yield return new WaitForSeconds(10);
        PanelNotice.SetActive(false);
        ImgNotice.enabled = true;
        TextNotice.text = string.Empty;
        // A zero duration restores the colour at once.
        TextNotice.CrossFadeColor(Color.white, 0, false, true);
        yield return null;
    }
    #endregion Notice

    #region Database
    /// <summary>
    /// Returns the Coroutine so callers can wait for the file to be written.
    /// </summary>
    public Coroutine SaveUser()
    {
        return StartCoroutine(saveUserRoutine());
    }

    private IEnumerator saveUserRoutine()
    {
        Server.Loading = true;
        string fileDAT = Application.persistentDataPath + "/User.dat";
        // The birth year is reported to Unity Analytics on every save.
        Analytics.SetUserBirthYear(User.BirthYear);
        // The old file is deleted and a second passes before OpenOrCreate creates it anew.
        if (System.IO.File.Exists(fileDAT))
        {
            System.IO.File.Delete(fileDAT);
            yield return new WaitForSeconds(1);
        }

        using (System.IO.FileStream file = System.IO.File.Open(fileDAT, System.IO.FileMode.OpenOrCreate))
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Serialize(file, User);

            // The stream stays open for 3.5 seconds before Close, and Loading stays raised for
            // this whole wait.
            yield return new WaitForSeconds(3.5f);
            file.Close();
        }

        Server.Loading = false;
        // Clearing FirstSetup releases startUpRoutine's wait loop after the first profile save.
        if (FirstSetup) FirstSetup = false;
    }

    public Coroutine LoadUser()
    {
        return StartCoroutine(loadUserRoutine());
    }

    /// <summary>
    /// A missing file and a file that fails to deserialize are treated the same way: FirstSetup is
    /// set and the profile is cleared, so startup opens Settings. Setting.Load runs in every case.
    /// </summary>
    private IEnumerator loadUserRoutine()
    {
        string fileDAT = Application.persistentDataPath + "/User.dat";
        if (System.IO.File.Exists(fileDAT))
        {
            using (System.IO.FileStream file = System.IO.File.Open(fileDAT, System.IO.FileMode.OpenOrCreate))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                try
                {
                    // On success the deserialized object replaces User, rather than its fields
                    // being copied into the old one.
                    User = (TableUser)bf.Deserialize(file);
                }
                catch (Exception)
                {
                    FirstSetup = true;
                    Server.Loading = false;
                    User.Clear();
                }

                yield return new WaitForSeconds(2.5f);
                file.Close();
            }
        }
        else
        {
            FirstSetup = true;
            Server.Loading = false;
            User.Clear();
        }

        Setting.Load();
    }

    public Coroutine SaveDB()
    {
        return StartCoroutine(saveDBRoutine());
    }

    /// <summary>
    /// Follows the same delete, wait, write and hold steps as saveUserRoutine, but leaves
    /// Server.Loading untouched.
    /// </summary>
    private IEnumerator saveDBRoutine()
    {
        string fileDAT = Application.persistentDataPath + "/Database.dat";
        if (System.IO.File.Exists(fileDAT))
        {
            System.IO.File.Delete(fileDAT);
            yield return new WaitForSeconds(1);
        }

        using (System.IO.FileStream file = System.IO.File.Open(fileDAT, System.IO.FileMode.OpenOrCreate))
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Serialize(file, Database);

            yield return new WaitForSeconds(3.5f);
            file.Close();
        }
    }

    public Coroutine LoadDB()
    {
        return StartCoroutine(loadDBRoutine());
    }

    /// <summary>
    /// A missing or unreadable catalogue leaves Database empty and sets User.Version to "0.0".
    /// </summary>
    private IEnumerator loadDBRoutine()
    {
        string fileDAT = Application.persistentDataPath + "/Database.dat";
        if (System.IO.File.Exists(fileDAT))
        {
            using (System.IO.FileStream file = System.IO.File.Open(fileDAT, System.IO.FileMode.OpenOrCreate))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                try
                {
                    // The cast requires the file to hold a Dictionary<int, TableVideo>; any other
                    // content throws and takes the catch path.
                    Database = (Dictionary<int, TableVideo>)bf.Deserialize(file);
                }
                catch (Exception)
                {
                    Database.Clear();
                    User.Version = "0.0";
                }

                yield return new WaitForSeconds(2.5f);
                file.Close();
            }
        }
        else
        {
            Database.Clear();
            User.Version = "0.0";

        }
    }
    #endregion Database

    #region Exporter
    /// <summary>
    /// Each log is appended to TextDebug on a new line.
    /// </summary>
    public void DebugExporter(string log)
    {
        StartCoroutine(debugExporterRoutine(log));
    }

    IEnumerator debugExporterRoutine(string log)
    {
        TextDebug.text += "\n" + log;
        yield return null;
    }
    #endregion Exporter

    public void Exit()
    {
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }
}

/// <summary>
/// Holds a title, a thumbnail and an id string, all set by the constructor.
/// </summary>
public class vSData
{
    public string title;
    public string thumbnail;
    public string id;

    public vSData(string newtitle, string newthumbnail, string newId)
    {
        this.title = newtitle;
        this.thumbnail = newthumbnail;
        this.id = newId;
    }
}

/// <summary>
/// Holds ten strings for one video, each assigned by the constructor in parameter order.
/// </summary>
public class vData
{
    public string title;
    public string duration;
    public string thumbnail;
    public string id;
    public string desc;
    public string views;
    public string likes;
    public string dislikes;
    public string favorites;
    public string comments;

    public vData(string newtitle, string newduration, string newthumbnail, string newId,
                string newDesc, string newViews, string newLikes, string newDislikes, string newFavorites, string newComments)
    {
        this.title = newtitle;
        this.duration = newduration;
        this.thumbnail = newthumbnail;
        this.id = newId;
        this.desc = newDesc;
        this.views = newViews;
        this.likes = newLikes;
        this.dislikes = newDislikes;
        this.favorites = newFavorites;
        this.comments = newComments;
    }
}
