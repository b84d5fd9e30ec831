/*
 * Acts as a drag-controlled steering wheel. The first drag sets the start point and, from which
 * side of the wheel's screen position it began, a direction sign. Vertical drag distance then
 * rotates the wheel and sets Acar.Instance.SteerInput. Releasing resets the rotation, the steering
 * input and both start values.
 */
using UnityEngine;

public class MouseDrag : MonoBehaviour {

    public Camera Cam;
    public float Applier;
    
    private float _coef;
    /// <summary>
    /// -10 marks that no direction has been chosen yet. The real values are only +1 or -1.
    /// </summary>
    private float _direction = -10;
	// Use this for initialization
	void Start () 
    {
        // A drag equal to the full screen height maps to 90 degrees. At 1080 px tall this is about
        // 0.083 degrees per pixel.
        _coef = 90 / (float)Screen.height;
        Debug.Log("Screen Height: " + Screen.height);
	}
	

    /// <summary>
    /// Vector3.zero marks that no drag start has been recorded yet.
    /// </summary>
    Vector3 mousePos = Vector3.zero;
    void OnDrag()
    {
        if (mousePos == Vector3.zero)
        {
            mousePos = Input.mousePosition;
        }

        Vector3 drag = Input.mousePosition - mousePos;

        if (_direction == -10f) //make it like reset!
        {
            // A press left of the wheel centre gives a positive x difference and a direction of
            // -1. A press right of centre gives +1.
            _direction = - Mathf.Sign((Cam.WorldToScreenPoint(transform.position) - mousePos).x);
        }

        // Example: on a 1080 px screen, a 240 px upward drag started right of centre gives 20
        // degrees of rotation and -0.5 steering. The wheel stops at 30 degrees, while steering
        // only reaches its ±1 limit at 40 degrees' worth of drag.
        transform.rotation = Quaternion.AngleAxis(Mathf.Clamp(_direction * drag.y * _coef, -30, 30), Vector3.forward);
        Acar.Instance.SteerInput = Mathf.Clamp(-_direction * drag.y * _coef * 0.025f, -1, 1);
    }

    void OnPress(bool pressed)
    {
        if (!pressed)
        {
            transform.rotation = Quaternion.identity;
            Acar.Instance.SteerInput = 0;
            _direction = -10;
            mousePos = Vector3.zero;
        }
    }
}
