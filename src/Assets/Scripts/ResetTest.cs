/*
 * On each left mouse click, centres the object between the nearest Layer hits to its left and
 * right (within 100 units). It then lowers the object at 10 units per second until the ground
 * below is under 0.5 units away or nothing is hit.
 */
using System.Collections;
using UnityEngine;

public class ResetTest : MonoBehaviour
{
    public LayerMask Layer;
    private float _rightDistance;
    private float _leftDistance;
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (Input.GetMouseButtonDown(0))
	    {
	        Reset();
	    }
	
	}

    private void Reset()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position,Vector3.right,out hit,100,Layer))
        {
            _rightDistance = hit.distance;
        }

        if (Physics.Raycast(transform.position, -Vector3.right, out hit, 100, Layer))
        {
            _leftDistance = hit.distance;
        }

        // Moves half the difference toward the farther side: right 6 and left 2 shift it 2 units
        // right, leaving 4 on each side. A ray that misses keeps the distance from the previous
        // click.
        var dir = -1f;
        if (_rightDistance > _leftDistance)
        {
            dir *= -1;
        }

        transform.position += transform.right*dir*(Mathf.Abs(_rightDistance - _leftDistance)/2);
        StartCoroutine(MoveDown());
    }

    private IEnumerator MoveDown()
    {
        var distance=0f;
        while(true)
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, 100, Layer))
            {
                 distance = hit.distance;
            }else
            {
                break;
            }
            if (distance < 0.5f)
            {
                break;
            }
            transform.position -= Time.deltaTime*Vector3.up*10f;
            yield return null;
        }
    }
}
