using UnityEngine;
using UnityEngine.UI;

public class CategoryData : MonoBehaviour {
    public iManager Manager;
    public Text TextCategory;
    public int ID;
    /// <summary>
    /// 0 is a free entry, 1 a parent category and 2 a child category.
    /// </summary>
    public int State;

    public bool Active {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    private void Awake() {
        Manager = GameObject.Find("Data").GetComponent<iManager>();
    }

    public void Clear() {
        State = 0;
        TextCategory.text = string.Empty;
    }

    /// <summary>
    /// A parent lists its children; a child opens the first page of its videos.
    /// </summary>
    public void Select() {
        if(State == 1) {
            Manager.Category.Parent = TextCategory.text;
            Manager.LoadCategory();
        }
        else if(State == 2) {
            Manager.Category.Child = TextCategory.text;
            Manager.LoadVideosNext();
        }
    }
}
