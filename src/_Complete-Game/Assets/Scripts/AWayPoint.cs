using UnityEngine;

/// <summary>
/// A way point. simple waypoint class with a boxcollider attached to,to determine the biner point of the path.
/// </summary>
public class AWayPoint : MonoBehaviour
{
	public int _index;//waypoints index
	
	void Start()
	{
		// The object's name must be an integer string, or int.Parse throws.
		_index = int.Parse(name);
	}
	
	//checking if any car has passed this waypoint.
	void OnTriggerEnter(Collider triggerCollider)
	{
		// The entering collider must have a parent; the parent's name identifies the car.
		RaceManager.Instance.CheckWaypoint(_index, triggerCollider.transform.parent.name);
	}
}
