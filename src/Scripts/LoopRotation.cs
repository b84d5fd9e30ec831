using UnityEngine;

public class LoopRotation : MonoBehaviour {

    public Vector3 RotationVector;
    public float Speed;
	
	// Update is called once per frame
	void Update () 
    {
        // Rotates by RotationVector times Speed degrees per second, in local space.
        transform.Rotate(RotationVector  * Speed * Time.deltaTime);
	}
}
