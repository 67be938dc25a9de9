// Stand-in for the Unity engine's UI, events, Analytics and Advertisements, not Unity's own code:
// the members that the app's scripts and its host call, doing their plain work. The ads service is
// initialized and ready unless a test says otherwise; Show records the placement and reports the
// ad as finished.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Graphic : Behaviour {
        public Color color = Color.white;
        /// <summary>Takes the target colour at once.</summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { color = targetColor; }
    }

    public class Text : Graphic {
        public string text = string.Empty;
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Selectable : Behaviour {
        public bool interactable = true;
    }

    public class Button : Selectable {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Selectable {
        public string text = string.Empty;
    }

    public class Toggle : Selectable {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>A change of value raises onValueChanged.</summary>
        public bool isOn {
            get { return on; }
            set {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable {
        public class OptionData {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        /// <summary>captionText shows the picked option; itemText is the template of the list's items.</summary>
        public Text captionText, itemText;
        int picked;

        /// <summary>As in Unity, the index is clamped to the options, and picking the picked option changes nothing.</summary>
        public int value {
            get { return picked; }
            set {
                value = Math.Clamp(value, 0, options.Count - 1);
                if (value == picked) return;
                picked = value;
                captionText.text = options[value].text;
            }
        }
    }
}

namespace UnityEngine.Analytics {
    public static class Analytics {
        public static int UserBirthYear;
        public static void SetUserBirthYear(int birthYear) { UserBirthYear = birthYear; }
    }
}

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        public static List<string> Shown = new List<string>();
        /// <summary>Whether an ad is ready; only a test sets it otherwise.</summary>
        public static bool Ready = true;
        public static bool isInitialized { get { return true; } }
        public static bool IsReady(string placementId) { return Ready; }

        public static void Show(string placementId, ShowOptions showOptions) {
            Shown.Add(placementId);
            showOptions.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
