/*
 * Serializable catalogue entry for one video with its category, age range, language, video
 * reference and resolved link; Clear resets it and Load copies another entry.
 */
using System;

[Serializable]
public class TableVideo {
    public int ID;
    public string Youtube = string.Empty;
    public TableCategory Category = new TableCategory();
    public int MinAge = 14;
    public int MaxAge = 14;
    public string Language = "English";
    public string URL = string.Empty;

    public void Clear() {
        ID = 0;
        Youtube = string.Empty;
        Category.Clear();
        MinAge = 14;
        MaxAge = 14;
        // Clear empties Language, unlike the "English" default of a new entry.
        Language = string.Empty;
        URL = string.Empty;
    }

    public void Load(TableVideo t) {
        ID = t.ID;
        Youtube = t.Youtube;
        // Copying into this entry's own Category keeps the two entries from sharing one
        // TableCategory object.
        Category.Load(t.Category);
        MinAge = t.MinAge;
        MaxAge = t.MaxAge;
        Language = t.Language;
        URL = t.URL;
    }
}
