/*
 * Serializable pair of category names for a video, "Other" by default; Clear sets both to empty
 * strings and Load copies another's values.
 */
using System;

[Serializable]
public class TableCategory {
    public string Parent = "Other";
    public string Child = "Other";

    public void Clear() {
        Parent = string.Empty;
        Child = string.Empty;
    }

    public void Load(TableCategory t) {
        Parent = t.Parent;
        Child = t.Child;
    }
}
