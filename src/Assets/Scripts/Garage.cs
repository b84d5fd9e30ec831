/*
 * Runs the garage scene. It shows one car of a list sorted by top speed. The player can rotate the
 * view by dragging, or swipe to browse cars, depending on CamView. Only cars whose index is at
 * most UnlockedLevel / 2 are unlocked. Browsing to an unlocked car copies its index to
 * GameManager.PlayerCarIndex, while a locked car shows TheLock and the level needed. The chosen
 * index is saved in PlayerPrefs, and ChangeCar fills GarageUI's colour swatches from the car's
 * colour list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Garage : MonoBehaviour
{

    public List<ViewCar> Cars;
    public float RotationSpeed;

    [HideInInspector]
    public Vector3 Position;
    [HideInInspector]
    public Quaternion Rotation;
    private float _horizontalDelta;
    private float _verticalDelta;
    private Vector3 _mousePosition;
    private Vector3 _toEuler;
    private bool _clicked;
    public GarageCamView CamView;
    public int CurrentIndex;
    private ViewCar _currentViewCar;
    public static Garage Instance;

    private void Awake()
    {
        Instance = this;
        Position = transform.position;
        Rotation = transform.rotation;
        // This is degrees per pixel, so a drag across the full screen width gives 180 degrees.
        _horizontalDelta = 180f / Screen.width;
        _verticalDelta = 180f / Screen.height;
        // After sorting, index 0 is the slowest car. Saved indexes and unlock checks refer to this
        // sorted order.
        Cars = Cars.OrderBy(car => car.TopSpeed).ToList();
        audio.volume = UserData.Music;
    }

    private void OnEnable()
    {
        // The coroutine is started by name so that OnDisable can stop it by the same name.
        StartCoroutine("Reset");
    }

    private void OnDisable()
    {
        StopCoroutine("Reset");
        GetComponent<LoopRotation>().enabled = true;
    }



    private void Start()
    {
        _toEuler = transform.eulerAngles;
        var index = PlayerPrefs.GetInt(GameTools.ViewCarIndex, 0);
        CurrentIndex = index;
        ChangeCar(index);
        _currentViewCar = Cars[index];
        // Integer division sets the unlock range. With UnlockedLevel 5, 5 / 2 = 2, so cars 0 to 2
        // can be chosen.
        if (index <= UserData.UnlockedLevel / 2)
            GameManager.Instance.PlayerCarIndex = index;
        GarageUI.Instance.TheLock.SetActive(CurrentIndex > UserData.UnlockedLevel / 2);
        // The component turns itself off after Start, so Update runs only while something turns it
        // back on.
        enabled = false;
    }
    private void Update()
    {
        if (CamView == GarageCamView.Car)
        {
            if (Input.GetMouseButtonDown(0))
            {
                _mousePosition = Input.mousePosition;
                _mousePosition.x = Mathf.Clamp(_mousePosition.x, 0, Screen.width);
                _mousePosition.y = Mathf.Clamp(_mousePosition.y, 0, Screen.height);
            }
            if (Input.GetMouseButton(0))
            {
                var mPosition = Input.mousePosition;
                mPosition.x = Mathf.Clamp(mPosition.x, 0, Screen.width);
                mPosition.y = Mathf.Clamp(mPosition.y, 0, Screen.height);
                // The movement is measured from where the press began, not from the last frame, so
                // it keeps growing as the drag goes on.
                var movement = mPosition - _mousePosition;
                
                movement.x *= _horizontalDelta;
                movement.y *= _verticalDelta;
                // Only the larger axis of the drag rotates the view, and only once it exceeds 10
                // degrees, which filters out small jitter.
                if (Mathf.Abs(movement.x) > Mathf.Abs(movement.y))
                {
                    _toEuler.y = transform.eulerAngles.y + (Mathf.Abs(movement.x) > 10f ? movement.x : 0f);
                }
                else
                {
                    _toEuler.x = transform.eulerAngles.x + (Mathf.Abs(movement.y) > 10f ? movement.y : 0f);
                }
            }
            // The target pitch stays between 0 and 85 degrees.
            _toEuler.x = Mathf.Clamp(_toEuler.x, 0, 85);
            
            _toEuler.z = 0;
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(_toEuler), Time.deltaTime * RotationSpeed);
            // Roll is forced back to 0 after the blend, so the view never tilts sideways.
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
        }
        else
        {
            _toEuler = Vector3.zero;
            if (Input.GetMouseButtonDown(0))
            {
                _clicked = true;
                _mousePosition = Input.mousePosition;
            }
            if (_clicked && Input.GetMouseButton(0))
            {
                var movement = Input.mousePosition - _mousePosition;
                // A swipe counts after 50 pixels sideways. Clearing _clicked makes each press
                // switch at most one car.
                if (Mathf.Abs(movement.x) > 50)
                {
                    _clicked = false;
                    if (movement.x > 0)
                    {
                        // A rightward swipe calls Scroll(false), which goes to the previous car; a
                        // leftward swipe calls Scroll(true), which goes to the next car.
                        Scroll(false);
                    }
                    else
                    {
                        Scroll(true);
                    }
                }
            }
        }
        
        
    }

    public void Scroll(bool left)
    {
        // Scroll(true) increases CurrentIndex and Scroll(false) decreases it. At either end of the
        // list, nothing changes.
        if (left)
        {
            if (CurrentIndex < Cars.Count - 1)
            {
                CurrentIndex++;
                if (CurrentIndex <= UserData.UnlockedLevel / 2)
                {
                    GameManager.Instance.PlayerCarIndex = CurrentIndex;
                }
                ChangeCar(CurrentIndex);
            }
        }
        else
        {
            if (CurrentIndex > 0)
            {
                CurrentIndex--;
                if (CurrentIndex <= UserData.UnlockedLevel / 2)
                {
                    GameManager.Instance.PlayerCarIndex = CurrentIndex;
                }
                ChangeCar(CurrentIndex);
            }
        }
    }

    private IEnumerator Reset()
    {
        // LoopRotation is paused while the view eases back to the identity rotation, and OnDisable
        // turns it back on.
        GetComponent<LoopRotation>().enabled = false;
        var t = Time.deltaTime * 3f;
        while (t <= 1f)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, t);
            t += Time.deltaTime * 3f;
            yield return null;
        }
    }

    public void ChangeCar(int index)
    {
        foreach (ViewCar car in Cars)
        {
            if (Cars.IndexOf(car) == index)
            {
                car.gameObject.SetActive(true);
                _currentViewCar = car;
                PlayerPrefs.SetInt(GameTools.ViewCarIndex, index);
                // Swatches beyond the car's colour count are hidden. The UI needs at least as many
                // swatches as the car has colours.
                for (int i = car.Colors.Count; i < GarageUI.Instance.Colors.Count; i++)
                {
                    GarageUI.Instance.Colors[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < car.Colors.Count; i++)
                {
                    GarageUI.Instance.Colors[i].gameObject.SetActive(true);
                    GarageUI.Instance.Colors[i].color = car.Colors[i].AColor;
                    GarageUI.Instance.Colors[i].name = car.Colors[i].Name;
                }

                // The lock check uses CurrentIndex rather than index. The message asks for level
                // CurrentIndex * 2, so car 3 asks for level 6.
                GarageUI.Instance.TheLock.SetActive(CurrentIndex > UserData.UnlockedLevel / 2);
                GarageUI.Instance.LockedCarMessage.text = "Need to unlock level " + (CurrentIndex * 2);
            }
            else
                car.gameObject.SetActive(false);
        }
    }

    public void ChangeColor(int index)
    {
        // The index is a position in the current car's colour list and chooses which texture to
        // put on its body material.
        _currentViewCar.BodyMaterial.mainTexture = _currentViewCar.Colors[index].CarTexture;
    }
}
