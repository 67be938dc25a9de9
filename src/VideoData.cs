/*
 * One entry in the video list. On selection it resolves its video's playable link through
 * Manager.Youtube, plays it full screen and, when auto-play is on in Randomize mode, picks further
 * matching entries from Manager.Database afterwards. Busy, Manager.IsPlaying and
 * Manager.CurrentVideo coordinate it with the other entries, and Active keeps the scroll content's
 * height in step with the visible entries. tempURL is shared by the select and auto-play paths:
 * GetURL clears it and the lookup coroutine fills it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class VideoData : MonoBehaviour {
    public iManager Manager;
    public Sprite DefaultSprite;
    public RectTransform RectTrans;
    public TableVideo Data;
    public Image Thumbnail;
    public Text TextTitle, TextDuration, TextLikes;
    public GameObject TextLoadingImg;
    public Button BtnSelect;
    public GameObject BtnPlay;
    private int _pos = -1;
    private bool _active;
    /// <summary>
    /// Starts true and Clear sets it again, so Select and Play do nothing until a caller clears it;
    /// selectRoutine clears it when its lookup ends.
    /// </summary>
    public bool Busy = true;
    private string tempURL = string.Empty;

    public int Pos {
        get { return _pos; }
        set { 
            _pos = value; 
        }
    }

    public bool Active {
        get { return _active; }
        set {
            if(Manager != null) {
                if(value && !_active) {
                    // Height changes only on a real state change: activating an inactive entry 120
                    // units tall adds 120 to ContentVideos, activating an already active one adds
                    // nothing.
                    Manager.ContentVideos.sizeDelta = new Vector2(Manager.ContentVideos.sizeDelta.x, Manager.ContentVideos.sizeDelta.y + RectTrans.rect.height);
                }
                else if(!value && _active) {
                    Manager.ContentVideos.sizeDelta = new Vector2(Manager.ContentVideos.sizeDelta.x, Manager.ContentVideos.sizeDelta.y - RectTrans.rect.height);
                }
            }
            _active = value;
            gameObject.SetActive(_active);
        }
    }

    private void Awake() {
        // Requires a scene object named "Data" carrying an iManager component.
        Manager = GameObject.Find("Data").GetComponent<iManager>();
        // A blank 320×180 texture serves as the grey-tinted placeholder thumbnail.
        DefaultSprite = Sprite.Create(new Texture2D(320, 180), new Rect(0f, 0f, 320f, 180f), new Vector2(0.5f, 0.5f), 100f);
        Thumbnail.color = Color.gray;
        Thumbnail.sprite = DefaultSprite;
    }

    public void Clear() {
        Pos = -1;
        Data.Clear();
        Busy = true;
        Thumbnail.sprite = DefaultSprite;
        Thumbnail.color = Color.gray;
        TextTitle.text = string.Empty;        
        TextDuration.text = string.Empty;
        TextLikes.text = string.Empty;
        Deselect();
        TextLoadingImg.SetActive(true);
    }

    public void Select() {
        if(string.IsNullOrEmpty(Data.Youtube) || Busy || Manager.IsPlaying) return;

        // Only one entry stays selected; the previous one loses its Play button.
        if(Manager.CurrentVideo != null && Manager.CurrentVideo != this) {
            Manager.CurrentVideo.Deselect();
        }

        StartCoroutine(selectRoutine());
    }

    private IEnumerator selectRoutine() {
        Busy = true;
        // Waits for the link lookup, up to the retry limit in getURLRoutine.
        yield return GetURL(Data.Youtube);
        Data.URL = tempURL;
        if(!string.IsNullOrEmpty(Data.URL)) {
            // Becoming CurrentVideo and showing Play happen only when a link was found.
            Manager.CurrentVideo = this;
            BtnSelect.interactable = false;
            BtnPlay.SetActive(true);
        }
        else {
            Manager.TextDebug.text = "Video url not found!";
        }
        Busy = false;
    }

    public void Deselect() {
        BtnSelect.interactable = true;
        BtnPlay.SetActive(false);
    }

    public void Play() {
        if(string.IsNullOrEmpty(Data.Youtube) || Busy || Manager.IsPlaying) return;

        // IsPlaying is set before the coroutine starts so a second tap on any entry is refused at
        // once.
        Manager.IsPlaying = true;
        StartCoroutine(PlayRoutine(Data.URL));
        Deselect();
    }
    

    private IEnumerator PlayRoutine(string url) {
        Manager.IsPlaying = true;
        // Handheld.PlayFullScreenMovie is yielded on, so the next line runs after the movie
        // closes.
        yield return (Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit));
        Manager.IsPlaying = false;
        StartCoroutine(finishedRoutine());
    }

    private IEnumerator finishedRoutine() {
        if(Manager.User.AutoPlay && Manager.User.Mode == "Randomize") {
            int count = 0;
            while(true) { 
                // Stops as soon as something else has started playing or this entry is busy.
                if(Manager.IsPlaying || Busy) yield break;
                // Picks one of the catalogue's keys, which are the video IDs.
                int id = System.Linq.Enumerable.ElementAt(Manager.Database.Keys, Random.Range(0, Manager.Database.Count));
                TableVideo video = Manager.Database[id];
                // Manager.UserCheck decides whether the random entry suits the current user;
                // unsuitable ones are skipped.
                if(Manager.UserCheck(video)) {
                    yield return GetURL(video.Youtube);
                    if(!string.IsNullOrEmpty(tempURL)) {
                        StartCoroutine(PlayRoutine(tempURL));
                        yield break;
                    }
                }
                count++;
                // The counter advances twice per pass, so with 10 entries the loop gives up on the
                // eleventh pass without a playable match.
                if(count++ > Manager.Database.Count * 2) yield break; //Timeout
            }
        }
    }

    private Coroutine GetURL(string youtube) {
        // Clearing first means an earlier link never survives a failed lookup.
        tempURL = string.Empty;
        return StartCoroutine(getURLRoutine(youtube));
    }

    /// <summary>
    /// Requests the link again once a second for up to about 30 seconds. tempURL stays empty on
    /// timeout.
    /// </summary>
    private IEnumerator getURLRoutine(string youtube) {
        tempURL = Manager.Youtube.RequestVideoURL(youtube);
        int limit = 0;
        while(string.IsNullOrEmpty(tempURL)) {
            yield return new WaitForSeconds(1f);
            tempURL = Manager.Youtube.RequestVideoURL(youtube);
            limit++;
            if(limit > 30) {
                tempURL = string.Empty;
                yield break;
            }
        }
    }
}
