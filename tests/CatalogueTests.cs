/*
 * Tests the catalogue download against the local server. A download stores Database.dat and takes
 * the server's version. A second call with that version loads nothing. A wrong salt leaves both
 * the held catalogue and the version as they were.
 */
using System.IO;
using Xunit;

public class CatalogueTests {
    [Fact]
    public void LoadDatabaseDownloadsTheCatalogueOnceAndNeedsTheSalt() {
        string folder = Scene.NewFolder();
        Host host = Scene.Open(folder);
        iManager manager = host.Manager;
        // An old version makes the download due.
        manager.User.Version = "0.0";
        host.Server.LoadDatabase();
        Scene.Settle(host);

        Assert.Equal(29, manager.Database.Count);
        TableVideo video = manager.Database[36];
        Assert.Equal(new object[] { 36, "Songs", "Lagu Anak", 2, 6, "Indonesia", "lagu01AnAkk" },
            new object[] { video.ID, video.Category.Parent, video.Category.Child, video.MinAge, video.MaxAge, video.Language, video.Youtube });
        Assert.False(manager.Database.ContainsKey(4));
        Assert.True(File.Exists(Path.Combine(folder, "Database.dat")));
        Assert.Equal("2026.12", manager.User.Version);

        // The same version downloads nothing.
        manager.Database.Remove(36);
        host.Server.LoadDatabase();
        Scene.Settle(host);
        Assert.False(manager.Database.ContainsKey(36));

        // A wrong salt gets no catalogue, and the one held stays.
        manager.User.Version = "0.0";
        host.Server.Salt = "wrong";
        host.Server.LoadDatabase();
        Scene.Settle(host);
        // The count is 28 because video 36 was taken out above and no download since has put it
        // back.
        Assert.Equal(28, manager.Database.Count);
        Assert.Equal("0.0", manager.User.Version);
    }
}
