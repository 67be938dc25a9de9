/*
 * Drives the on-screen menu: Open switches between the Parent, Child, Videos and Settings pages by
 * toggling buttons and panels and recording the name in Page, and Back picks the previous page
 * from Page and the user's mode, then asks Manager to load the matching content. Lock counts taps
 * on the lock button, with FixedUpdate expiring the count, so that ten taps within eight seconds
 * open Settings. The drag handlers set Busy while a button is moved, and Back and Open ignore
 * calls while it is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuData : MonoBehaviour {
    public iManager Manager;
    public GameObject BtnBack, BtnLock, BtnPrev, BtnNext;
    public GameObject PanelVideos, PanelCategory, PanelSetting, PanelCounter;
    public Text TextCounter;
    /// <summary>
    /// Page holds the name last accepted by Open; Back switches on it, so only the four names Open
    /// handles lead anywhere.
    /// </summary>
    public string Page = "Parent";
    public bool Busy;
    
    /// <summary>
    /// clickTimer is zero while no tap sequence is running; Lock starts it at 8 seconds on the
    /// first tap.
    /// </summary>
    private int clickCount;
    private float clickTimer;

    private void FixedUpdate() {
        if(clickTimer > 0) {
            // Time.deltaTime read inside FixedUpdate is the fixed timestep. Once the timer falls
            // below zero the sequence expires, e.g. 6 taps and then an 8-second pause reset the
            // counter text to "0x" and hide it.
            clickTimer -= Time.deltaTime;
            if(clickTimer < 0) {
                clickCount = 0;
                clickTimer = 0;
                PanelCounter.SetActive(false);
                TextCounter.text = "0x";
            }
        }
    }

    public void Back() {
        if(Manager.Busy || Busy) return;
        switch(Page) {
            default: break;
            case "Parent":
            case "Child":
                Open("Parent");
                Manager.LoadParent();
            break;

            case "Videos":
                if(Manager.User.Mode == "Randomize") {
                    Open("Videos");
                    Manager.LoadRandomVideos();
                }
                else {
                    Open("Child");
                    Manager.LoadCategory();
                }
            break;

            case "Settings":
                // Save runs first so the mode just chosen on the settings page decides where Back
                // goes next.
                Manager.Setting.Save();
                if(Manager.User.Mode == "Randomize") {
                    Open("Videos");
                    Manager.LoadRandomVideos();
                }
                else {
                    Open("Parent");
                    Manager.LoadParent();
                }
                // Leaving settings calls Manager.Sponsor, except while Manager.FirstSetup is set.
                if(!Manager.FirstSetup) Manager.Sponsor();
            break;
        }
    }
    
    public void Open(string page) {
        // Names not listed below leave Page and the panels unchanged.
        if(Busy) return;
        switch(page) {
            default: break;
            case "Parent":
                Page = page;
                BtnBack.SetActive(false);
                BtnLock.SetActive(true);
                PanelVideos.SetActive(false);
                PanelCategory.SetActive(true);
                PanelSetting.SetActive(false);
                Camera.main.backgroundColor = Color.white;
            break;

            case "Child":
                Page = page;
                BtnBack.SetActive(true);
                BtnLock.SetActive(true);
                PanelVideos.SetActive(false);
                PanelCategory.SetActive(true);
                PanelSetting.SetActive(false);
                Camera.main.backgroundColor = Color.white;
            break;

            case "Videos":
                Page = page;
                BtnBack.SetActive(true);
                BtnLock.SetActive(true);
                PanelVideos.SetActive(true);
                PanelCategory.SetActive(false);
                PanelSetting.SetActive(false);
                Camera.main.backgroundColor = Color.white;
            break;

            case "Settings":
                Page = page;
                BtnBack.SetActive(true);
                // Settings hides the lock button, so Lock can't be tapped again from here, and
                // gives the camera a coloured background instead of white.
                BtnLock.SetActive(false);
                PanelVideos.SetActive(false);
                PanelCategory.SetActive(false);
                PanelSetting.SetActive(true);
                Camera.main.backgroundColor = Colors.RGBA(182, 43, 43, 225); 
            break;
        }
    }
    
    public void BeginDrag() {
        // While Busy is true, Back and Open return at once; only EndDrag clears it.
        Busy = true;
    }
    
    public void DragBack() {
        Busy = true;
        // The dragged button follows the pointer in screen coordinates.
        BtnBack.transform.position = Input.mousePosition;
    }

    public void DragLock() {
        Busy = true;
        BtnLock.transform.position = Input.mousePosition;
    }
    
    public void EndDrag() {
        Busy = false;
    }

    public void Lock() {
        clickCount++;
        // Only the first tap of a sequence starts the 8-second window; later taps don't extend it.
        if(clickTimer == 0) {
            clickTimer = 8f;
            PanelCounter.SetActive(true);
        }
        // Example: the tenth tap inside the window resets timer, count and counter and opens
        // Settings; taps one to nine just show "1x" to "9x".
        if(clickCount >= 10) {
            clickTimer = 0;
            clickCount = 0;
            PanelCounter.SetActive(false);
            TextCounter.text = "0x";
            Open("Settings");
        }
        else {
            TextCounter.text = clickCount + "x";
        }
    }
}
