using UnityEngine;

public class Colors {
    /// <summary>
    /// Builds a Color from 0-255 parts.
    /// </summary>
    public static Color RGBA(int r, int g, int b, int a) {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
