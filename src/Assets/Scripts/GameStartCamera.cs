/*
 * Runs the start of a race scene. It hides the gameplay UI and keeps the camera at a low depth for
 * a second. Then it restores the camera, places it behind and above the player's car, hides the
 * loading screen and hands control to SmoothFollow. A second later it shows the UI and, the first
 * time for the chosen control type, a tutorial, and waits until no tutorial is active. It then
 * counts 3, 2, 1 on TimerLabel, enables the cars, starts engine audio, sets GameManager.Race and
 * disables itself.
 */
using UnityEngine;
using System.Collections;

public class GameStartCamera : MonoBehaviour
{
    private float _depth;
    public float FieldOfView = 60;
    public float Far = 250;

    private void Start()
    {
        // The camera's own depth is saved so it can be restored once the first second is over.
        _depth = camera.depth;
        GameplayUI.Instance.gameObject.SetActive(false);
        StartCoroutine(Counter());
    }

    private IEnumerator Counter()
    {
        // A depth of -10 puts this camera below other cameras for the first second.
        camera.depth = -10;
        yield return new WaitForSeconds(1f);

        camera.depth = _depth;
        camera.fieldOfView = FieldOfView;
        camera.farClipPlane = Far;
        
        transform.rotation = Acar.Instance.transform.rotation;
        // The camera starts 2 units behind the car and 5 units above it, facing the car's way.
        transform.position = Acar.Instance.transform.position - (Acar.Instance.transform.forward * 2f) + (Acar.Instance.transform.up * 5f);
        
        LoadingScript.Instance.gameObject.SetActive(false);
        Acar.Instance.StartAudio();
        SmoothFollow.Instance.enabled = true;
        yield return new WaitForSeconds(1f);
        
        GameplayUI.Instance.gameObject.SetActive(true);
        if (UserData.Control == ControlType.TiltControl)
        {
            // Each tutorial is shown once per device, remembered through a PlayerPrefs flag set to
            // 1 when it first appears.
            if (PlayerPrefs.GetInt(GameTools.TiltTutorialShown, 0) == 0)
            {
                PlayerPrefs.SetInt(GameTools.TiltTutorialShown, 1);
                GameplayUI.Instance.TiltTutorial.SetActive(true);
            }
        }
        else
        {
            if (PlayerPrefs.GetInt(GameTools.TouchTutorialShown, 0) == 0)
            {
                PlayerPrefs.SetInt(GameTools.TouchTutorialShown, 1);
                GameplayUI.Instance.TouchTutorial.SetActive(true);
            }
        }


        // The countdown waits, one frame at a time, until both tutorial objects are inactive.
        while (GameplayUI.Instance.TiltTutorial.activeSelf || GameplayUI.Instance.TouchTutorial.activeSelf)
        {
            yield return null;
        }
        
        GameplayUI.Instance.TimerLabel.gameObject.SetActive(true);
        
        var count = 3;

        GameplayUI.Instance.TimerLabel.text = count + string.Empty;
        while (count >= 1)
        {
            GameplayUI.Instance.TimerLabel.text = count + string.Empty;
            // WaitForSeconds follows the scaled clock, so while Time.timeScale is 0 the countdown
            // stays on its current number.
            yield return new WaitForSeconds(1f);
            count--;
        }
        GameplayUI.Instance.TimerLabel.gameObject.SetActive(false);
        RaceManager.Instance.EnableCars();
        Acar.Instance.BeginEngineAudio();
        GameManager.Instance.Race = true;
        // Disabling the component ends its part in the race once the cars are enabled.
        enabled = false;
    }
}
