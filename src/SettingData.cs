/*
 * Binds the settings page to Manager.User: Load copies the stored values into the input field,
 * dropdown and toggles, and Save reads them back and calls Manager.SaveUser. The Change handlers
 * keep Randomize/Categorize and Random/Order acting as pairs where one is on and the other off,
 * using the changing flag so the toggle writes they make don't run the partner handler in turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingData : MonoBehaviour {
    public iManager Manager;
    public InputField FldBirth;
    public Dropdown DropAge, DropLanguage, DropLanguage2nd;
    public GameObject PanelInfo;
    public Toggle TglRandomize, TglCategorize, TglAutoPlay, TglRandom, TglOrder;
    /// <summary>
    /// Set while a Change handler runs; the partner handler fired by its isOn write sees it and
    /// returns.
    /// </summary>
    private bool changing;

    public void Save() {
        // An unparsable year leaves BirthYear at 0, since TryParse writes 0 on failure.
        int.TryParse(FldBirth.text, out Manager.User.BirthYear);

        Manager.User.Language = DropLanguage.captionText.text;

        // AutoPlay is kept only in Randomize mode; Categorize always stores it as false.
        if(TglRandomize.isOn) {
            Manager.User.Mode = "Randomize";
            Manager.User.AutoPlay = TglAutoPlay.isOn;
        }
        else {
            Manager.User.Mode = "Categorize";
            Manager.User.AutoPlay = false;
        }

        Manager.User.PlayInOrder = TglOrder.isOn;
        
        Manager.SaveUser();
    }

    public void Load() {
        FldBirth.text = Manager.User.BirthYear.ToString();

        // Selecting the stored language's option also updates the caption that shows it.
        DropLanguage.value = DropLanguage.options.FindIndex(o => o.text == Manager.User.Language);

        if(Manager.User.Mode == "Randomize") {
            TglRandomize.isOn = true;
            TglAutoPlay.isOn = Manager.User.AutoPlay;
        }
        else {
            TglRandomize.isOn = false;
            TglAutoPlay.isOn = false;
        }

        if(Manager.User.PlayInOrder) TglOrder.isOn = true;
        else TglOrder.isOn = false;
    }

    public void ChildAge() {
    }

    public void ChangeRandomize() {
        if(changing) return;
        changing = true;
        // Example: switching Randomize off turns Categorize on and makes AutoPlay non-interactive.
        if(TglRandomize.isOn) {
            TglCategorize.isOn = false;
            TglAutoPlay.interactable = true;
        }
        else {
            TglCategorize.isOn = true;
            TglAutoPlay.interactable = false;
        }
        changing = false;
    }

    public void ChangeCategorize() {
        if(changing) return;
        changing = true;
        if(TglCategorize.isOn) {
            TglRandomize.isOn = false;
            TglAutoPlay.interactable = false;
        }
        else {
            TglRandomize.isOn = true;
            TglAutoPlay.interactable = true;
        }
        changing = false;
    }

    public void ChangeRandom() {
        if(changing) return;
        changing = true;
        // Only Order's state is saved, as PlayInOrder; Random is kept as its inverse.
        if(TglRandom.isOn) {
            TglOrder.isOn = false;
        }
        else {
            TglOrder.isOn = true;
        }
        changing = false;        
    }

    public void ChangeOrder() {
        if(changing) return;
        changing = true;
        if(TglOrder.isOn) {
            TglRandom.isOn = false;
        }
        else {
            TglRandom.isOn = true;
        }
        changing = false;
    }
}
