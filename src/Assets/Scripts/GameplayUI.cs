/*
 * Handles the in-race UI. ButtonClicks receives a string from each button and either changes the
 * player car's input, pauses or resumes, toggles music, sound or control type, switches the
 * camera, or leaves the scene through LoadingScript. Pause and resume work through Time.timeScale
 * and GameTools.Paused. Leaving the scene resets both, clears GameManager.Race and deactivates
 * this UI. Settings are written to UserData and shown on the toggle buttons through ChangeSprite.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class GameplayUI : MonoBehaviour
{
    #region Fields

    public ImgButton MusicButton;
    public ImgButton SoundButton;
    public ImgButton ControlButton;

    public GameObject PauseWindow, GameUi, WinWindow, GameOverWindow, BrakeSprite;
    public Button ResetButton;
    public GameObject WrongDirection;
    public GameObject SteerControl, TouchControl,TouchTutorial,TiltTutorial;
    public Text PlaceLabel;
    public Text SpeedLabel;
    public Text DriftLabel;
    public Text TimerLabel;

    public Image NitroStateSprite;
    public Image NitroSprite;


    private Transform CamSecond;
    private int _camFlag;
    /// <summary>
    /// Set in Awake, so other scripts can reach this UI once the scene has loaded.
    /// </summary>
    public static GameplayUI Instance;
    #endregion

    #region Unity Methods

    private void Awake()
    {
        Instance = this;
    }

    private IEnumerator EnableReset()
    {
        // Waits half a second of scaled time before turning the reset button back on.
        yield return new WaitForSeconds(0.5f);
        Debug.Log("Enabling Reset");
        ResetButton.enabled = true;
    }

    private void Start()
    {
        CamSecond = GameObject.FindGameObjectWithTag("SecondCam").transform;
        // The steering object is shown for SteerControl and the TouchControl object for
        // TiltControl, and the "Control" case keeps this pairing.
        SteerControl.SetActive(UserData.Control == ControlType.SteerControl);
        TouchControl.SetActive(UserData.Control == ControlType.TiltControl);
        
        MainAudio.Instance.Volume(UserData.Music);
        MainAudio.Instance.Play();
        Acar.Instance.audio.volume = UserData.Sound;
    }
    #endregion

    public void ButtonClicks(string message)
    {
        ButtonClickSound.Instance.Click();

        switch (message)
        {
            case "Pause":
                Acar.Instance.audio.Pause();
                GameTools.Paused = true;
                // Setting the time scale to 0 freezes physics and scaled timers until Resume,
                // Menu, Play Again or Restart sets it back.
                Time.timeScale = 0;
                PauseWindow.SetActive(true);
                GameUi.SetActive(false);

                MusicButton.ChangeSprite(UserData.Music == 1);
                SoundButton.ChangeSprite(UserData.Sound == 1);
                ControlButton.ChangeSprite(UserData.Control == ControlType.TiltControl);
                break;

            case "Resume":
                GameTools.Paused = false;
                Acar.Instance.audio.Play();
                PauseWindow.SetActive(false);
                GameUi.SetActive(true);
                // Resume sets the time scale back to 1 only if no tutorial is shown. The first
                // time for each control type, the game stays frozen behind the tutorial that is
                // opened.
                if (UserData.Control == ControlType.TiltControl)
                {
                    if (PlayerPrefs.GetInt(GameTools.TiltTutorialShown, 0) == 0)
                    {
                        PlayerPrefs.SetInt(GameTools.TiltTutorialShown, 1);
                        TiltTutorial.SetActive(true);
                    }
                    else
                    {
                        Time.timeScale = 1;
                    }
                }
                else
                {
                    if (PlayerPrefs.GetInt(GameTools.TouchTutorialShown, 0) == 0)
                    {
                        PlayerPrefs.SetInt(GameTools.TouchTutorialShown, 1);
                        TouchTutorial.SetActive(true);
                    }
                    else
                    {
                        Time.timeScale = 1;
                    }
                }
                break;

            case "Menu":
                GameTools.Paused = false;
                Time.timeScale = 1;
                MainAudio.Instance.Stop();
                Acar.Instance.audio.Stop();
                GameManager.Instance.Race = false;
                // Menu loads the "Garage" scene with DontHideAutomat false, while Play Again and
                // Next set it to true; Restart leaves the flag as it was.
                LoadingScript.Instance.DontHideAutomat = false;
                LoadingScript.LevelName = "Garage";
                LoadingScript.Instance.gameObject.SetActive(true);
                AdmobAd.Instance().ShowBannerAd();
                gameObject.SetActive(false);
                break;

            case "Camera":
                // _camFlag flips between 0 and 1 on each press. At 0, SmoothFollow drives a camera
                // with no parent; at 1, the camera is attached to the SecondCam transform with a
                // zero local offset.
                _camFlag = _camFlag == 0 ? 1 : 0;
                switch (_camFlag)
                {
                    case 0:
                        Camera.main.GetComponent<SmoothFollow>().enabled = true;
                        Camera.main.transform.parent = null;
                        break;
                    case 1:
                        Camera.main.GetComponent<SmoothFollow>().enabled = false;
                        Camera.main.transform.parent = CamSecond;
                        Camera.main.transform.localPosition = Vector3.zero;
                        Camera.main.transform.localRotation = Quaternion.identity;
                        break;
                }
                break;
           
            case "Rate":
                // The store link is GameUrl with the BundleId appended.
                Application.OpenURL(GameManager.Instance.GameUrl + GameManager.Instance.BundleId);
                break;
            case "Play Again":
                GameTools.Paused = false;
                Time.timeScale = 1;
                GameManager.Instance.Race = false;
                Acar.Instance.audio.Stop();
                LoadingScript.Instance.DontHideAutomat = true;
                LoadingScript.LevelName = Application.loadedLevelName;
                LoadingScript.Instance.gameObject.SetActive(true);
                gameObject.SetActive(false);
                break;
            case "Music":
                UserData.Music = UserData.Music == 1 ? 0 : 1;
                MusicButton.ChangeSprite(UserData.Music == 1);
                MainAudio.Instance.Volume(UserData.Music);
                break;
            case "Sound":
                UserData.Sound = UserData.Sound == 1 ? 0 : 1;
                SoundButton.ChangeSprite(UserData.Sound == 1);
                Acar.Instance.audio.volume = UserData.Sound;
                break;
            case "Control":
                UserData.Control = UserData.Control == ControlType.SteerControl ? ControlType.TiltControl :
                    ControlType.SteerControl;
                ControlButton.ChangeSprite(UserData.Control == ControlType.TiltControl);
                SteerControl.SetActive(UserData.Control == ControlType.SteerControl);
                TouchControl.SetActive(UserData.Control == ControlType.TiltControl);
                Acar.Instance.TorqueInput = 1;
                break;
            case "Reset":
                // Reset is ignored during the first 5 seconds after RaceManager's startTime.
                if (Time.time - RaceManager.Instance.startTime < 5)
                    return;
                Acar.Instance.Reset();
                GameTools.Log("Reset");
                break;
            case "Restart":
                GameTools.Paused = false;
                Time.timeScale = 1;
                GameManager.Instance.Race = false;
                Acar.Instance.audio.Stop();
                LoadingScript.LevelName = Application.loadedLevelName;
                LoadingScript.Instance.gameObject.SetActive(true);
                gameObject.SetActive(false);
                break;
            case "Brake":
                Acar.Instance._braking = true;
                break;
            case "EndBrake":
                Acar.Instance.TorqueInput = 0;
                Acar.Instance._braking = false;
                break;
            case "Gas":
                // Gas adds a force of magnitude 1 along the car's forward direction and sets
                // TorqueInput to 1; EndGas sets it back to 0.
                Acar.Instance.rigidbody.AddForce(Acar.Instance.transform.forward * 1);
                Acar.Instance.TorqueInput = 1;
                break;
            case "EndGas":
                Acar.Instance.TorqueInput = 0;
                break;
            case "Nitro":
                Acar.Instance.UseNitro();
                break;
            case "EndNitro":
                Acar.Instance.DisableNitroEffect = true;
                break;
            case "Left":
                // Left and Right set a steering rate of -2 or +2. NoSteer clears both the rate and
                // the current SteerInput so the wheels stop turning at once.
                Acar.Instance.SteerDelta = -2;
                break;
            case "NoSteer":
                Acar.Instance.SteerDelta = 0;
                Acar.Instance.SteerInput=0;
                break;
            case "Right":
                Acar.Instance.SteerDelta = 2;
                break;
            case "Next":
                var levelIndex = GameTools.Levels.IndexOf(GameTools.CurrentLevel);
                levelIndex++;
                // On the last level, Next returns without loading anything. With 5 levels and the
                // current one at index 4, levelIndex becomes 5, which is above 4.
                if (levelIndex > GameTools.Levels.Count - 1)
                    return;
                GameTools.CurrentLevel = GameTools.Levels[levelIndex];
                LoadingScript.LevelName = GameTools.CurrentLevel.LevelName;
                LoadingScript.Instance.DontHideAutomat = true;
                LoadingScript.Instance.gameObject.SetActive(true);
                break;
           

        }
    }

    private IEnumerator ChangeCam(Transform to)
    {
        var camTransform = Camera.main.transform;
        // The blend factor grows by three times the frame time each frame, and each step blends
        // from the camera's current pose. The move ends when the factor passes 1, after roughly a
        // third of a second.
        float tParam = Time.deltaTime * 3f;
        while (tParam <= 1f)
        {
            camTransform.position = Vector3.Lerp(camTransform.position, to.position, tParam);
            camTransform.rotation = Quaternion.Lerp(camTransform.rotation, to.rotation, tParam);
            tParam += Time.deltaTime * 3f;
            yield return null;
        }
    }
}
