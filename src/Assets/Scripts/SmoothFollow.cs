using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public bool rotate;
    public static SmoothFollow Instance;
    public Transform target;
    public float NormalHeight;
    public float distance = 10.0f;
    public float height = 5.0f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;
    private float _heightFlag = -1;
    public float angle_X;
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        // Falls back to the player car, so Acar.Instance must exist by Start.
        if (!target)
        {
            target = Acar.Instance.transform;
        }
    }

    void LateUpdate()
    {
        if (!target) return;
        _heightFlag *= -1;
        // Calculate the current rotation angles
        var wantedRotationAngle = target.eulerAngles.y;
        var wantedHeight = target.position.y + height;

        // Damping multiplies deltaTime. With heightDamping 2 at 60 fps, each frame closes about 3%
        // of the remaining height gap.
        var currentRotationAngle = transform.eulerAngles.y;
        var currentHeight = transform.position.y;

        // Damp the rotation around the y-axis
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        // Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        // Convert the angle into a rotation
        var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // Set the position of the camera on the x-z plane to:
        // distance meters behind the target
        transform.position = target.position;
        // Position is rebuilt from target every frame, so only yaw and height are smoothed. The
        // distance behind is exact.
        transform.position -= currentRotation * Vector3.forward * distance;

        // Set the height of the camera
       transform.position=new Vector3(transform.position.x,currentHeight,transform.position.z);
        if (!rotate)
        {
            // Looks at a point angle_X above the camera's own height over the target. angle_X -2
            // at distance 10 tilts the camera down about 11 degrees.
            transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z) + new Vector3(0, 1, 0) * angle_X);
        }
        else
        {
            transform.LookAt(target);
        }
        if(UserData.Control==ControlType.TiltControl)
        {
        // Tilt control rolls the camera by up to 10 degrees, using accelerometer X clamped to -1
        // to 1.
        transform.rotation=Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y,transform.eulerAngles.z+Mathf.Clamp(Input.acceleration.x,-1,1)*10);
        }
    }
}
