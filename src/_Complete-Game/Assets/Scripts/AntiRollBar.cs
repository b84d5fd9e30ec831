/*
 * Counters body roll each physics step by comparing how compressed the left and right suspensions
 * are, then pushing the two sides apart in proportion to the difference.
 */
using UnityEngine;

/// <summary>
/// Anti roll bar. (a procedure I use in other games) -unused
/// </summary>
public class AntiRollBar : MonoBehaviour
{	
	public WheelCollider WheelL;
	public WheelCollider WheelR;
	public float AntiRoll = 5000.0f;
	
	#region Default Callback
	
	void FixedUpdate()
	{
		WheelHit wHit;
		// A travel of 1 means fully extended, which is kept for a wheel off the ground.
		float travelL = 1.0f;
		float travelR = 1.0f;
		
		bool groundedL = WheelL.GetGroundHit(out wHit);
		if (groundedL)
		{
			travelL = (-WheelL.transform.InverseTransformPoint(wHit.point).y - WheelL.radius) / WheelL.suspensionDistance;
		}
		
		bool groundedR = WheelR.GetGroundHit(out wHit);
		if (groundedR)
		{
			travelR = (-WheelR.transform.InverseTransformPoint(wHit.point).y - WheelR.radius) / WheelR.suspensionDistance;
		}
		
		// Example: left 0.4, right 0.8 and AntiRoll 5000 give -2000, lifting the left wheel by
		// 2000 and pressing the right down.
		var antiRollForce = (travelL - travelR) * AntiRoll;
		
		if (groundedL)
		{
			rigidbody.AddForceAtPosition(WheelL.transform.up * -antiRollForce,
			                             WheelL.transform.position);
		}
		
		if (groundedR)
		{
			
			rigidbody.AddForceAtPosition(WheelR.transform.up * antiRollForce,
			                             WheelR.transform.position);
		}      
	}
	#endregion
}
