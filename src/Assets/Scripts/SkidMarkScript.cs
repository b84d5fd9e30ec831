/*
 * Shows the wheel's skid trail and smoke while sideways slip exceeds 2 in magnitude and hides them
 * at 1 or below. Between 1 and 2 the last state is kept, so small changes do not toggle the
 * effect.
 */
using UnityEngine;

public class SkidMarkScript : MonoBehaviour
{
    private WheelCollider _correspondingCollider;
    public TrailRenderer Skid;
    private ParticleSystem _smoke;

	void Awake ()
	{
		_correspondingCollider = GetComponent<WheelCollider>();
	    _smoke = GetComponentInChildren<ParticleSystem>();
	    _smoke.enableEmission = false;
	}
	
    #region FixedUpdate
    void FixedUpdate ()
    {
        WheelHit wheelHitInfo;
        _correspondingCollider.GetGroundHit(out wheelHitInfo);
        if (Mathf.Abs(wheelHitInfo.sidewaysSlip) > 2.0f)
        {
            Skid.enabled = true;
            _smoke.enableEmission = true;
        }
        else if (Mathf.Abs(wheelHitInfo.sidewaysSlip) <= 1)
        {
            Skid.enabled = false;
            _smoke.enableEmission = false;
        }
    }
    #endregion
}
