using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class VideoTests {
    static readonly string[] firstPage = new[] { 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }.Select(n => "Cat Song " + n).ToArray();

    [Fact]
    public void ChildPagesGoNextAndBackWithTheirDetails() {
        Host host = Scene.NewUser(5, "English", "Categorize");
        host.Tap("1", "1");
        Assert.Equal("Videos", host.Menu.Page);
        Assert.Equal(firstPage, host.Titles());
        Assert.Equal(new[] { "00:02:00", "01:00:00", "01:02:00", "01:00:05", "01:02:03", "00:05:07", "00:00:45" },
            host.Videos().Take(7).Select(v => v.TextDuration.text));
        VideoData first = host.Videos()[0];
        Assert.Equal("Likes:\n1,000", first.TextLikes.text);
        Assert.NotSame(first.DefaultSprite, first.Thumbnail.sprite);
        Assert.True(host.Menu.BtnNext.activeSelf && !host.Menu.BtnPrev.activeSelf);

        // The video that YouTube does not know (Cat Song 5, listed after Cat Song 17) is skipped, and
        // Prev shows the first page again.
        host.Tap("Next");
        Assert.Equal(new[] { "Cat Song 17", "Cat Song 18", "Cat Song 19", "Cat Song 20" }, host.Titles());
        Assert.True(!host.Menu.BtnNext.activeSelf && host.Menu.BtnPrev.activeSelf);
        host.Tap("Prev");
        Assert.Equal(firstPage, host.Titles());
        host.Tap("Next");
        Assert.Equal("Cat Song 17", host.Titles()[0]);

        // Back returns to the children; no page shows a video outside the child's age or language.
        host.Tap("Back");
        Assert.Equal(new[] { "Cats", "Dogs" }, host.Categories());
        Assert.DoesNotContain(host.Manager.VideosCategory.Values.SelectMany(ids => ids), id => new[] { 26, 27, 36, 37, 38 }.Contains(id));
    }

    [Fact]
    public void RandomPagesHoldTheUsersVideosAndAutoplayGoesOn() {
        Host host = Scene.NewUser(5, "English", "Randomize");
        Assert.Equal("Videos", host.Menu.Page);
        VideoData[] page = host.Videos();
        Assert.NotEmpty(page);
        Assert.All(page, v => Assert.True(host.Manager.UserCheck(v.Data)));
        Assert.Equal(page.Length, page.Select(v => v.Data.ID).Distinct().Count());
        HashSet<string> shown = new HashSet<string>(page.Select(v => v.TextTitle.text));
        for (int i = 0; i < 3 && shown.SetEquals(host.Titles()); i++) host.Tap("Back");
        Assert.False(shown.SetEquals(host.Titles()));

        // Past the third page and the ads' half-hour cooldown, the next page shows an ad, and only the
        // page that the ad loads fills the slots: once it is done, nothing else is filling them.
        typeof(iManager).GetField("adsTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(host.Manager, DateTime.Now);
        int ads = Advertisement.Shown.Count;
        host.Do("Back");
        Scene.Run(() => !host.Manager.Busy, 1000);
        Assert.Equal(0, Player.Running);
        Assert.Equal(ads + 1, Advertisement.Shown.Count);

        // Select and Play hand the player the video's stream.
        host.Tap("1", "Play");
        string youtube = host.Videos()[0].Data.Youtube;
        Assert.Equal(Scene.Website + "/videoplayback/" + youtube + ".mp4", Handheld.LastMovie);

        // With autoplay on, the end of a video plays another of the user's videos.
        for (int i = 0; i < 10; i++) host.Tap("Lock");
        host.Tap("AutoPlay", "Back", "1");
        int played = Handheld.MovieCount;
        host.Do("Play");
        // A video that YouTube does not know is asked for its stream for about 30 s before another is drawn.
        Scene.Run(() => Handheld.MovieCount > played + 2, 100);
        Assert.True(Handheld.MovieCount > played + 2);
        string id = Handheld.LastMovie.Split('/').Last().Replace(".mp4", string.Empty);
        Assert.True(host.Manager.UserCheck(host.Manager.Database.Values.Single(v => v.Youtube == id)));
    }

    [Fact]
    public void AVideoWithNoStreamShowsNoPlayUntilItsInfoAnswers() {
        Host host = Scene.Open(Scene.NewFolder(), "http://127.0.0.1:1");
        host.Tap("birth 2021", "Back", "1");
        Scene.Run(() => host.Manager.TextDebug.text.Length > 0, 40);
        Assert.Equal("Video url not found!", host.Manager.TextDebug.text);
        Assert.False(host.Videos()[0].BtnPlay.activeSelf);

        // The video info answering a few seconds after the tap still gives the stream.
        host.Do("1");
        Scene.Run(() => false, 3);
        host.Manager.YoutubeWebsite = Scene.Website;
        Scene.Settle(host);
        Assert.True(host.Videos()[0].BtnPlay.activeSelf);
    }
}
