/*
 * Handles the buttons of an exit-confirmation dialog, identified by the string passed in. Yes logs
 * an analytics event and quits. No and Rate clear GameManager's Preclose flag, show the banner
 * again, restore time scale unless GameTools.Paused, and destroy the dialog. No also restores full
 * audio volume.
 */
using UnityEngine;

public class PrecloseActions : MonoBehaviour
{
   

       public void ButtonClick(string message)
    {
        switch (message)
        {
            case "Yes":
                GoogleAnalytics.Instance.LogEvent("Back Screen", "Yes Clicks");
                Application.Quit();
                break;
            case "No":
                if (!GameTools.Paused)
                {
                    Time.timeScale = 1f;
                }
                    GameManager.Instance.Preclose = false;
                    AdMob_Manager.Instance.showBanner(true, false);
                GoogleAnalytics.Instance.LogEvent("Back Screen", "No Clicks");
                AudioListener.volume=1f;
                Destroy(gameObject);

                break;
            case "Rate":
                GoogleAnalytics.Instance.LogEvent("Back Screen", "Rate Clicks");
                GameManager.Instance.Preclose = false;
                AdMob_Manager.Instance.showBanner(true, false);
                // The opened address is GameUrl with BundleId appended.
                Application.OpenURL(GameManager.Instance.GameUrl + GameManager.Instance.BundleId);
                if(!GameTools.Paused)
                {
                Time.timeScale=1f;
                }
                Destroy(gameObject);

                break;
        }
    }
    
}
