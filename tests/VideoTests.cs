using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class VideoTests {
    static readonly string[] firstPage = new[] { 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }.Select(n => "Cat Song " + n).ToArray();

    [Fact]
    public void ChildPagesGoNextAndBackWithTheirDetails() {
        Host host = Scene.NewUser(5, "English", "Categorize");
        host.Tap("1", "1");
        Assert.Equal("Videos", host.Menu.Page);
        // The video that YouTube does not know (Cat Song 5) is skipped and the page still fills.
        Assert.Equal(firstPage, host.Titles());
        Assert.Equal(new[] { "00:02:00", "01:00:00", "01:02:00", "01:00:05", "01:02:03", "00:05:07", "00:00:45" },
            host.Videos().Take(7).Select(v => v.TextDuration.text));
        VideoData first = host.Videos()[0];
        Assert.Equal("Likes:\n1,000", first.TextLikes.text);
        Assert.NotSame(first.DefaultSprite, first.Thumbnail.sprite);
        Assert.True(host.Menu.BtnNext.activeSelf && !host.Menu.BtnPrev.activeSelf);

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

        // Select and Play hand the player the video's stream.
        host.Tap("1", "Play");
        string youtube = host.Videos()[0].Data.Youtube;
        Assert.Equal(Scene.Website + "/videoplayback/" + youtube + ".mp4", Handheld.LastMovie);

        // With autoplay on, the end of a video plays another of the user's videos.
        for (int i = 0; i < 10; i++) host.Tap("Lock");
        host.Tap("AutoPlay", "Back", "1");
        int played = Handheld.MovieCount;
        host.Do("Play");
        Scene.Run(() => Handheld.MovieCount > played + 2, 10);
        Assert.True(Handheld.MovieCount > played + 2);
        string id = Handheld.LastMovie.Split('/').Last().Replace(".mp4", string.Empty);
        Assert.True(host.Manager.UserCheck(host.Manager.Database.Values.Single(v => v.Youtube == id)));
    }

    [Fact]
    public void AVideoWithNoStreamShowsNoPlay() {
        Host host = Scene.Open(Scene.NewFolder(), "http://127.0.0.1:1");
        host.Tap("birth 2021", "Back", "1");
        Scene.Run(() => host.Manager.TextDebug.text.Length > 0, 40);
        Assert.Equal("Video url not found!", host.Manager.TextDebug.text);
        Assert.False(host.Videos()[0].BtnPlay.activeSelf);
    }
}
