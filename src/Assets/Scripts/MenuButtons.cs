/*
 * Runs the level-select, settings and garage menu. On start it sets the toggle sprites and garage
 * music to the saved settings, hides the popup, requests ads, and fills the shared
 * GameTools.Levels list once. Clicking a level stores it as current, sets the scene name for
 * LoadingScript and opens the garage. Clicking Start checks the chosen car against the unlock rule
 * and then turns on the loading object, which later loads that scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public struct ImgButton
{
    public Image AButton;
    public Sprite On;
    public Sprite Off;

    /// <summary>
    /// AButton is a reference, so this sets the real Image even when called on a copy of the
    /// struct.
    /// </summary>
    public void ChangeSprite(bool on)
    {
        AButton.sprite = on ? On : Off;
    }
}

public class MenuButtons : MonoBehaviour {

    public ImgButton SoundButton;
    public ImgButton MusicButton;
    public ImgButton ControlButton;
    public GameObject GarageView;
    public GameObject SettingsUI;
    public GameObject LevelsUI;
    public List<LevelButton> LevelButtons;

    void Start()
    {
        // Music is stored as 0 or 1, so it is used directly as the volume, giving either silence
        // or full volume.
        Garage.Instance.audio.volume = UserData.Music;
        MusicButton.ChangeSprite(UserData.Music == 1);
        SoundButton.ChangeSprite(UserData.Sound == 1);
        ControlButton.ChangeSprite(UserData.Control == ControlType.TiltControl);

        GameManager.Instance.Race = false;

        PopUp.Instance.gameObject.SetActive(false);

        AdMob_Manager.Instance.loadBanner(AdmobAd.BannerAdType.SMART_BANNER, AdmobAd.AdLayout.Bottom, true);
        AdMob_Manager.Instance.showInterstitial(false);

        GoogleAnalytics.Instance.LogScreen("Select Level");
        
        // The list is built only when it is null or empty, in the order of LevelButtons, so a list
        // that already has entries is kept as it is.
        if (GameTools.Levels == null || GameTools.Levels.Count == 0)
        {
            GameTools.Levels = new List<Level>();
            foreach (var l in LevelButtons)
            {
                GameTools.Levels.Add(l.Level);
            }
        }
    }

    /// <summary>
    /// Index is 1-based, so index 3 selects LevelButtons[2]. A locked level returns after the click
    /// sound and changes nothing.
    /// </summary>
    public void LevelButtonsClick(int index)
    {
        ButtonClickSound.Instance.Click();
        var l = LevelButtons[index - 1];
        if (UserData.UnlockedLevel < l.Level.Number) return;
        
        GameTools.CurrentLevel = l.Level;
        LevelsUI.SetActive(false);
        GarageView.SetActive(true);
        Garage.Instance.enabled = true;
        // LoadingScript reads this name when it loads the next scene after Start is pressed.
        LoadingScript.LevelName = l.LevelName;
    }

    public void MenuButtonsClicks(string message)
    {
        ButtonClickSound.Instance.Click();
        switch (message)
        {
            case "Settings":
                LevelsUI.SetActive(false);
                SettingsUI.SetActive(true);
                MusicButton.ChangeSprite(UserData.Music == 1);
                SoundButton.ChangeSprite(UserData.Sound == 1);
                ControlButton.ChangeSprite(UserData.Control == ControlType.TiltControl);
                GoogleAnalytics.Instance.LogScreen("Settings");
                break;

            case "Back":
                SettingsUI.SetActive(false);
                // The Garage component is turned off only if the garage view was open, so pressing
                // Back from settings leaves it as it was.
                if (GarageView.activeSelf)
                {
                    Garage.Instance.enabled = false;
                    GarageView.SetActive(false);
                }
                LevelsUI.SetActive(true);
                break;

            case "Music":
                UserData.Music = UserData.Music == 1 ? 0 : 1;
                MusicButton.ChangeSprite(UserData.Music == 1);
                Garage.Instance.audio.volume = UserData.Music;
                break;

            case "Sound":
                UserData.Sound = UserData.Sound == 1 ? 0 : 1;
                SoundButton.ChangeSprite(UserData.Sound == 1);
                break;

            case "Control":
                UserData.Control = UserData.Control == ControlType.SteerControl ? ControlType.TiltControl : ControlType.SteerControl;
                ControlButton.ChangeSprite(UserData.Control == ControlType.TiltControl);
                break;

            case "Start":
                // Every two unlocked levels unlock one more car, using integer division. With
                // UnlockedLevel 5 the limit is 5 / 2 = 2, so car indices 0 to 2 can be used. For
                // car 3 the message asks for level 6, which is the first level that gives a limit
                // of 3.
                if (Garage.Instance.CurrentIndex <= UserData.UnlockedLevel / 2)
                {
                    GoogleAnalytics.Instance.LogScreen(string.Format("Selected Car: {0}", GameManager.Instance.PlayerCarIndex));
                    gameObject.SetActive(false);
                    // Keeps the loading object active after its scene load finishes.
                    LoadingScript.Instance.DontHideAutomat = true;
                    LoadingScript.Instance.gameObject.SetActive(true);
                }
                else
                {
                    PopUp.Instance.Show("Locked", "This Car Is Locked. Unlock Level " + Garage.Instance.CurrentIndex * 2 + " To Unlock It.");
                }
                break;
        }
    }
}
