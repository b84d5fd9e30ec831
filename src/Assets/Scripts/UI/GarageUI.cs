/*
 * Runs the garage screen: it shows the stat bars, forwards scroll and colour clicks to Garage, and
 * switches between the default and close-up car views. A view switch first sets
 * Garage.Instance.CamView and then restarts the CamView coroutine, which reads that value once at
 * its start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GarageUI : MonoBehaviour {

    public float CamSpeed;
    public GameObject Parameters;
    public Text LockedCarMessage;
    public Image AccelerationSprite;
    public Image SpeedSprite;
    public Image HandlingSprite;
    public List<Image> Colors;
    public GameObject ColorsParent;

    public GameObject BackFromCarView;
    public GameObject BackFromGarageView;

    public GameObject TheLock;

    public Transform GarageCam;
    public Transform DefPos;
    public Transform CarViewPos;

    /// <summary>
    /// Set in Awake, so the last GarageUI to wake is the one other scripts reach.
    /// </summary>
    public static GarageUI Instance;
    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// carName is not used. Each value becomes an Image fill, where 0 is an empty bar and 1 a full
    /// one.
    /// </summary>
    public void SetCarParameters(string carName, float acceleration, float topSpeed, float handling)
    {   
        AccelerationSprite.fillAmount = acceleration;
        SpeedSprite.fillAmount = topSpeed;
        HandlingSprite.fillAmount = handling;
    }

    public void ButtonClicks(string message)
    {
        ButtonClickSound.Instance.Click();
        switch (message)
        {
            case "BackFromCarView":
                BackFromCarView.SetActive(false);
                BackFromGarageView.SetActive(true);
                ColorsParent.SetActive(true);
                Garage.Instance.CamView = GarageCamView.Default;
                Parameters.SetActive(true);

                // Stopping by name first ensures only one camera transition runs, because CamView
                // itself is also started by name.
                StopCoroutine("CamView");
                StartCoroutine("CamView");
                break;

            case "CarView":
                Parameters.SetActive(false);
                BackFromCarView.SetActive(true);
                BackFromGarageView.SetActive(false);
                ColorsParent.SetActive(false);
                Garage.Instance.CamView = GarageCamView.Car;

                StopCoroutine("CamView");
                StartCoroutine("CamView");
                break;

            case "Left":
                Garage.Instance.Scroll(false);
                break;

            case "Right":
                Garage.Instance.Scroll(true);
                break;
        }
    }

    public void ColorButtons(int index)
    {
        ButtonClickSound.Instance.Click();
        Garage.Instance.ChangeColor(index);
    }

    /// <summary>
    /// Each frame it moves the camera from where it currently is toward the target by a fraction t
    /// that grows every frame, so the motion slows near the end. The loop stops once t passes 1.
    /// With CamSpeed 2 at 60 fps, t grows by about 0.033 per frame, so the move takes about 30
    /// frames. CamSpeed must be positive, because at zero t never grows and the loop never ends.
    /// </summary>
    IEnumerator CamView()
    {
        float t = Time.deltaTime * CamSpeed;
        switch (Garage.Instance.CamView)
        {
            case GarageCamView.Default:
                while (t <= 1)
                {
                    GarageCam.transform.position = Vector3.Lerp(GarageCam.transform.position, DefPos.position, t);
                    GarageCam.transform.rotation = Quaternion.Lerp(GarageCam.transform.rotation, DefPos.rotation, t);
                    // Only the return to the default view also moves the garage object back to the
                    // position and rotation stored in Garage.
                    Garage.Instance.transform.position = Vector3.Lerp(Garage.Instance.transform.position, Garage.Instance.Position, t);
                    Garage.Instance.transform.rotation = Quaternion.Lerp(Garage.Instance.transform.rotation, Garage.Instance.Rotation, t);
                    t += Time.deltaTime * CamSpeed;
                    yield return null;
                }
                break;

            // The close-up view moves only the camera and leaves the garage object where it is.
            case GarageCamView.Car:
                while (t <= 1)
                {
                    GarageCam.transform.position = Vector3.Lerp(GarageCam.transform.position, CarViewPos.position, t);
                    GarageCam.transform.rotation = Quaternion.Lerp(GarageCam.transform.rotation, CarViewPos.rotation, t);
                    t += Time.deltaTime * CamSpeed;
                    yield return null;
                }
                break;
        }
    }
}
