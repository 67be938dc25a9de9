/*
 * Serializable thumbnail record: URL, empty by default, plus pixel width and height.
 */
using System;

[Serializable]
public class TableThumbnail {
    public string URL = string.Empty;
    public int Width;
    public int Height;
}
