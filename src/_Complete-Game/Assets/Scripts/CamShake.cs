using UnityEngine;
using System.Collections;

/// <summary>
/// Cam shake. used when the player crashes into walls.
/// </summary>
public class CamShake : MonoBehaviour 
{
	public float Delta;//shake delta
	public float Speed;//how quickly the shake will end

	#region Unity Callback
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(Shake());
	}

	IEnumerator Shake()
	{
		#region Infinite Loop
		// Moves up by Delta, then down by Delta, forever until the object is disabled or
		// destroyed.
		while(true)
		{
			// Each step lerps from the current position with a growing factor, so the motion eases
			// in towards the target.
			float tParam = Time.deltaTime * Speed;
			Vector3 to = transform.position + new Vector3(0, Delta, 0);
			while(tParam <= 1)
			{
				transform.position = Vector3.Lerp(transform.position, to, tParam);
				tParam += Time.deltaTime * Speed;
				yield return null;
			}
			
			tParam = Time.deltaTime * Speed;
			// The downward target is measured from wherever the upward phase ended.
			to = transform.position - new Vector3(0, Delta, 0);
			while(tParam <= 1)
			{
				transform.position = Vector3.Lerp(transform.position, to, tParam);
				tParam += Time.deltaTime * Speed;
				yield return null;
			}
			yield return null;
		}
		#endregion
	}
	#endregion
}
