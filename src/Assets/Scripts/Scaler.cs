/*
 * Rescales UI elements for screen aspect against a 1.6 design ratio, once, at the lifecycle point
 * chosen by Execute. Awake recomputes the shared static factors. Scale multiplies x position, plus
 * x and y scale unless OnlyPosition, then disables the component so Update stops and the
 * multiplication is not repeated.
 */
using UnityEngine;

public class Scaler : MonoBehaviour
{
    public Execution Execute;
    public SelfType SType;
    public bool OnlyPosition;
    public Camera Cam;

    public static float ButtonScaleValue;
    public static float BackgroundScaleValue;

    public enum Execution
    {
        OnAwake, OnStart, OnUpdate, OnEnable
    }

    public enum SelfType
    {
        Button,Background
    }

	void Awake () 
    {
        GetScale();
		if (Execute == Execution.OnAwake)
	    {
		    Scale();
	    }
	}
	
	void OnEnable () 
    {
		if (Execute == Execution.OnEnable)
		{
		    Scale();
		}
	}
	
	void Start () 
    {
		if (Execute == Execution.OnStart)
		{
		    Scale();
		}
	}
	
	void Update () 
    {
		if (Execute == Execution.OnUpdate)
		{
		    Scale();
		}
	}

    private void Scale()
    {
        var scaleVal = SType == SelfType.Button ? ButtonScaleValue : BackgroundScaleValue;

        if (OnlyPosition)
        {
            transform.localPosition = new Vector3(transform.localPosition.x * scaleVal,
                transform.localPosition.y, transform.localPosition.z);
        }
        else
        {
            transform.localScale = new Vector3(transform.localScale.x*scaleVal, transform.localScale.y*scaleVal,
                transform.localScale.z);

            transform.localPosition = new Vector3(transform.localPosition.x*scaleVal, transform.localPosition.y,
                transform.localPosition.z);
        }
        enabled = false;
    }

    public void GetScale()
    {
        float designRatio = 1.6f;
        float cameraRatio = Screen.width/(float) Screen.height;

        // Buttons shrink on narrower screens and backgrounds widen on wider ones. A 4:3 screen
        // (1.333) gives button 0.833 and background 1, and 16:9 (1.778) gives button 1 and
        // background 1.111.
        ButtonScaleValue = cameraRatio > designRatio ? 1 : cameraRatio/designRatio;
        BackgroundScaleValue = cameraRatio < designRatio ? 1 : cameraRatio/designRatio;
    }
}
