/*
 * Tests the first launch through Settings, the Lock counter that reopens Settings, the ads shown
 * on leaving it, and the notice, drag, debug and exit controls. Each test builds its own Host on a
 * fresh folder. Later launches reuse the same folder, so they read the User.dat that earlier taps
 * saved.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class StartTests {
    [Fact]
    public void FirstLaunchOpensSettingsThenListsTheCategories() {
        string folder = Scene.NewFolder();
        Host host = Scene.Open(folder);
        Assert.Equal("Settings", host.Menu.Page);
        // User.dat is not written until Settings has been left.
        Assert.False(File.Exists(Path.Combine(folder, "User.dat")));

        int ads = Advertisement.Shown.Count;
        host.Tap("birth " + (DateTime.Now.Year - 5), "language English", "Categorize", "Back");
        Assert.True(File.Exists(Path.Combine(folder, "User.dat")));
        Assert.True(File.Exists(Path.Combine(folder, "Database.dat")));
        // Leaving Settings shows one ad.
        Assert.Equal(ads + 1, Advertisement.Shown.Count);
        Assert.Equal("Parent", host.Menu.Page);
        Assert.Equal(new[] { "Animals", "Songs" }, host.Categories());

        // Tapping "1" opens the Child page, which lists Cats and Dogs.
        host.Tap("1");
        Assert.Equal("Child", host.Menu.Page);
        Assert.Equal(new[] { "Cats", "Dogs" }, host.Categories());
        host.Tap("Back");
        Assert.Equal(new[] { "Animals", "Songs" }, host.Categories());

        // A later launch reads User.dat and lists the categories without Settings.
        host = Scene.Open(folder);
        Assert.False(host.Manager.FirstSetup);
        Assert.Equal("Parent", host.Menu.Page);
        // The age of 5 comes from the birth year saved at the first launch.
        Assert.Equal(5, host.Manager.User.Age);
        Assert.Equal(new[] { "Animals", "Songs" }, host.Categories());
    }

    [Fact]
    public void LockOpensSettingsOnTheTenthTapWithinEightSeconds() {
        string folder = Scene.NewFolder();
        Host host = Scene.NewUser(5, "English", "Categorize", folder);
        for (int i = 0; i < 5; i++) host.Tap("Lock");
        Assert.Equal("5x", host.Menu.TextCounter.text);
        // After 8.2 s with no tap, the counter is back to 0 and its panel is hidden.
        Scene.Run(() => false, 8.2f);
        Assert.Equal("0x", host.Menu.TextCounter.text);
        Assert.False(host.Menu.PanelCounter.activeSelf);

        // Nine taps still leave the Parent page, and only the tenth opens Settings.
        for (int i = 0; i < 9; i++) host.Tap("Lock");
        Assert.Equal("Parent", host.Menu.Page);
        host.Tap("Lock");
        Assert.Equal("Settings", host.Menu.Page);

        // The toggles stay in opposite pairs, and autoplay only goes with Randomize.
        host.Tap("Randomize", "Order");
        Assert.True(host.Setting.TglRandomize.isOn && !host.Setting.TglCategorize.isOn && host.Setting.TglAutoPlay.interactable);
        Assert.True(host.Setting.TglOrder.isOn && !host.Setting.TglRandom.isOn);
        host.Tap("Categorize", "Random");
        Assert.True(!host.Setting.TglRandomize.isOn && host.Setting.TglCategorize.isOn && !host.Setting.TglAutoPlay.interactable);
        Assert.True(!host.Setting.TglOrder.isOn && host.Setting.TglRandom.isOn);

        // Leaving Settings saves the language and order, shows an ad and reloads the list.
        int ads = Advertisement.Shown.Count;
        host.Tap("Order", "language Indonesia", "Back");
        Assert.Equal(ads + 1, Advertisement.Shown.Count);
        Assert.Equal("Indonesia", host.Manager.User.Language);
        // With Indonesia picked, only Songs has videos for this child, and its Child page holds
        // Lagu Anak.
        Assert.Equal(new[] { "Songs" }, host.Categories());
        host.Tap("1");
        Assert.Equal(new[] { "Lagu Anak" }, host.Categories());

        // A later launch's Settings show what was saved, and English can be picked again.
        host = Scene.Open(folder);
        // Ten quick taps open Settings on this launch too.
        for (int i = 0; i < 10; i++) host.Tap("Lock");
        Assert.True(host.Setting.TglOrder.isOn);
        host.Tap("language English");
        Assert.Equal("English", host.Setting.DropLanguage.captionText.text);
        host.Tap("Back");
        Assert.Equal(new[] { "Animals", "Songs" }, host.Categories());
    }

    [Fact]
    public void AnAdThatIsNotReadyIsSkippedAndTheNextOneShows() {
        Host host = Scene.NewUser(5, "English", "Categorize");
        for (int i = 0; i < 10; i++) host.Tap("Lock");
        int ads = Advertisement.Shown.Count;
        // The static flag is put back in finally, since later tests share it.
        Advertisement.Ready = false;
        try {
            host.Tap("Sponsor");
        }
        finally {
            Advertisement.Ready = true;
        }
        // A Sponsor tap with no ad ready records no ad, hides the loading panel and goes back to
        // Parent.
        Assert.Equal(ads, Advertisement.Shown.Count);
        Assert.False(host.Server.PanelLoading.activeSelf);
        Assert.Equal("Parent", host.Menu.Page);

        for (int i = 0; i < 10; i++) host.Tap("Lock");
        host.Tap("Sponsor");
        Assert.Equal(ads + 1, Advertisement.Shown.Count);
    }

    [Fact]
    public void NoticeDragDebugAndExit() {
        Host host = Scene.NewUser(5, "English", "Categorize");
        host.Manager.Notice("Hello");
        Assert.True(host.Manager.PanelNotice.activeSelf);
        Assert.Equal("Hello", host.Manager.TextNotice.text);
        // At 9.5 s the notice still shows, and it hides within the next second.
        Scene.Run(() => false, 9.5f);
        Assert.True(host.Manager.PanelNotice.activeSelf);
        Scene.Run(() => !host.Manager.PanelNotice.activeSelf, 1);
        Assert.False(host.Manager.PanelNotice.activeSelf);
        // The faded text is opaque again for the next notice.
        Assert.Equal(Color.white, host.Manager.TextNotice.color);

        host.Tap("1", "drag Back 120 340");
        Assert.Equal(new Vector3(120, 340, 0), host.Menu.BtnBack.transform.position);
        // During a drag a Back tap does not leave the Child page; after EndDrag it does.
        host.Menu.BeginDrag();
        host.Tap("Back");
        Assert.Equal("Child", host.Menu.Page);
        host.Menu.EndDrag();
        host.Tap("Back");
        Assert.Equal("Parent", host.Menu.Page);

        host.Manager.DebugExporter("first");
        host.Manager.DebugExporter("second");
        // Each debug line is added after a newline, so the text starts with one.
        Assert.Equal("\nfirst\nsecond", host.Manager.TextDebug.text);

        // Exit does nothing outside Settings; from Settings it sets Quit.
        host.Tap("Exit");
        Assert.False(host.Quit);
        for (int i = 0; i < 10; i++) host.Tap("Lock");
        host.Tap("Exit");
        Assert.True(host.Quit);
    }
}
