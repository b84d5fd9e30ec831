/*
 * Each frame after Update, follows Acar.Instance's x and z while keeping its own height and tilt,
 * and copies only the car's yaw, so the map view turns with the car.
 */
using UnityEngine;

public class MiniMapCam : MonoBehaviour {

    void LateUpdate()
    {
        transform.position = new Vector3(Acar.Instance.transform.position.x, transform.position.y, Acar.Instance.transform.position.z);
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, Acar.Instance.transform.eulerAngles.y, transform.eulerAngles.z);
    }
}
