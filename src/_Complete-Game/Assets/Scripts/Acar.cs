using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Acar.A component for the cars players, containing their special functions and car details.
/// </summary>
[System.Serializable]
public class SoundEffects
{
	public AudioClip Main;
	public AudioClip Drift;
	public AudioClip Start;
	public AudioClip Hit;
}

public class Acar : Car
{
	#region Variables
	public float SteerDelta;//the delta for keyboard movement.
	public SoundEffects Sounds;//serializable sounds for the vehicle.

	public float _drift;//status of the drifting.
	float _currentDrift;//the drifting angle after the player ends the driffting.
	bool _ai;//state of the ai.
	public static Acar Instance;//instance of the class to reach functions easily.
	[HideInInspector]
	public bool WrongDirection;//wrong direction state.
	[HideInInspector]
	public float WrongDirectionTimer;//flash time of the error texture.
	float _driftCoef;	//drifting angle depending on the car drifting capabilities.
	float _resetTimer;	//waiting time before resapwning.
	float _camView;	//field of view for the effect.
	SmoothFollow smoothFollow;
	#endregion
	#region Ai
	public int CurrentPathObject;	//ai's current path object.
	public float AiPointDistance;	//ai's current path point.
	#endregion
	
	#region Unity Callbacks
	void Awake()
	{
		// Set before base.Awake runs. If several Acar objects exist, the last one to wake is the
		// one kept.
		Instance = this;
		base.Awake();
		NitroParticle.Pause();
	}
	
	void Start()
	{
		base.Start();
		
		TheSpline = PathScript.Instance.Interfaces[2];
		// Car indices 0 to 2 get 0.032 and higher indices get 0.011 each: index 4 gives 0.044. The
		// clamp caps index 6 and above at 0.06.
		_driftCoef = GameManager.Instance.PlayerCarIndex < 3 ? 0.0320f : GameManager.Instance.PlayerCarIndex * 0.011f;
		_driftCoef = Mathf.Clamp(_driftCoef, 0.03f, 0.06f);
		smoothFollow = Camera.main.GetComponent<SmoothFollow>();
		_camView = Camera.main.fieldOfView;
	}
	
	void Update()
	{
		if (audio.clip == Sounds.Main)
		{
			// Pitch follows the fraction of top speed: 0 at a standstill, 1 at TopSpeed, above 1
			// past it.
			audio.pitch = VelocityMagnitude / TopSpeed;
		}
		else
		{
			audio.pitch = 1;
		}

		if (!_ai)
		{
			GetInput();
		}
		else
		{
			TorqueInput = 1;
			GetSteer();
		}
		
		base.Update();
		
		// AI-driven cars skip the wrong-direction handling and the UI updates.
		if (_ai)
			return;
		
		//Handle wrong direction occasion.
		if (WrongDirection == true)
		{
			WrongDirectionTimer += Time.deltaTime;
			// After 3 seconds facing the wrong way the car respawns and the warning is hidden.
			if (WrongDirectionTimer >= 3)
			{
				Reset();
				WrongDirection = false;
				WrongDirectionTimer = 0;
				GameplayUI.Instance.WrongDirection.SetActive(false);
			}
		}
		//Setting label and fills.
		GameplayUI.Instance.SpeedLabel.text = Mathf.RoundToInt(VelocityMagnitude * 2.5f) + "  KM/H";
		GameplayUI.Instance.NitroStateSprite.fillAmount = Nitro;
		
		if (DisableNitroEffect)
		{
			DisableNitroEffect = false;
			DisableBrakeNitro();
		}	
	}
	//disables the braking and nitro forces.
	public void DisableBrakeNitro()
	{
		// The slowdown coroutine starts only if nitro was active.
		if (_nitro)
		{
			NitroParticle.Clear();
			StartCoroutine("DisableNitro");
		}
		_nitro = false;
		_braking = false;
	}
	
	IEnumerator DisableNitro()
	{
		// Applies a backward impulse every frame until speed is back at or below TopSpeed.
		while (VelocityMagnitude > TopSpeed)
		{
			rigidbody.AddForce(-transform.forward * 100, ForceMode.Impulse);
			yield return null;
		}
	}
	
	void FixedUpdate()
	{
		base.FixedUpdate();
		#region Nitro Camera Handling
		if (_nitro)
		{
			// Field of view eases towards the base value plus up to 15 degrees at TopSpeed.
			Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, _camView + (VelocityMagnitude / TopSpeed) * 15, Time.deltaTime * 5);
		}
		else
		{
			Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, _camView, Time.deltaTime * 5);
		}
		#endregion
	}
	
	void LateUpdate()
	{
		if (_ai)
			return;
		ChangePoint();
	}
	#endregion
	#region Explicit Methods
	
	//method for the gui 
	public void UseNitro()
	{
		if (!_nitro && Nitro > 0.1f)
		{
			_nitro = true;
			// Stops a running slowdown so it doesn't fight the new boost.
			StopCoroutine("DisableNitro");
		}
	}
	//forcebrake over time for the brake button.
	public IEnumerator ForceBrake()
	{
		// Rear brakes stay on until speed falls to 65% of its value at the press: 30 brakes down
		// to 19.5.
		float maxVelocity = VelocityMagnitude * 0.65f;
		while (VelocityMagnitude > maxVelocity)
		{
			foreach (Wheel wheel in wheels)
			{
				if (wheel.Type == WheelType.Rear)
				{
					wheel.ACollider.brakeTorque = brakeTorque;
				}
			}
			yield return null;
		}
		
		foreach (Wheel wheel in wheels)
		{
			if (wheel.Type == WheelType.Rear)
			{
				wheel.ACollider.brakeTorque = 0;
			}
		}
	}
	//getting input updates. for keyboard and tiltable usage.
	void GetInput()
	{
		// While braking, torque is forced to -1.
		TorqueInput = _braking ? -1 : TorqueInput;//braking
		//based on the selected controller.
		if (UserData.Control == ControlType.TiltControl)
		{
			//tilt steering.
			SteerInput = Mathf.Clamp(Input.acceleration.x, -1, 1);
		}
		else
		{
			// Keyboard steering accumulates SteerDelta per second and is not clamped here.
			SteerInput += SteerDelta * Time.deltaTime;
		}
	}
	//enabling the ai setting the flow path and the steering angle determiner.
	public void EnableAi()
	{
		DisableBrakeNitro();
		_ai = true;
		maximumTurn = 32.5f;
	}
	//function to set the new steer input depending on the path.
	void GetSteer()
	{
		Vector3 relative = transform.InverseTransformPoint(TheSpline.path[CurrentPathObject].position);
		float targettingAngle = (relative.x / relative.magnitude);
		SteerInput = targettingAngle;
		
		if (relative.magnitude <= AiPointDistance)
		{
			CurrentPathObject++;
			if (CurrentPathObject >= TheSpline.path.Count)
				CurrentPathObject = 0;
		}
		// Mirrors the current target index onto the spline.
		TheSpline.Current = CurrentPathObject;
	}
	
	public void ChangePoint()
	{
		// Keeps the index advancing while the player drives, so GetSteer continues from the right
		// point after EnableAi.
		Vector3 relative = transform.InverseTransformPoint(TheSpline.path[CurrentPathObject].position);
		if (relative.magnitude <= AiPointDistance)
		{
			CurrentPathObject++;
			if (CurrentPathObject >= TheSpline.path.Count)
				CurrentPathObject = 0;
		}
	}
	
	//start and engine audio
	public void StartAudio()
	{
		audio.clip = Sounds.Start;
		audio.loop = true;
		audio.Play();
	}	

	//hit audio - coroutine checker to wait for the audio to finish.
	public IEnumerator HitAudio()
	{
		audio.Stop();
		audio.pitch = 1;
		audio.loop = false;
		audio.clip = Sounds.Hit;
		audio.Play();
		// Waits out the hit clip, then restores the looping main engine clip.
		yield return new WaitForSeconds(Sounds.Hit.length);
		audio.Stop();
		audio.loop = true;
		audio.clip = Sounds.Main;
		audio.Play();
	}
	//acceleration.
	public void BeginEngineAudio()
	{
		audio.Stop();
		audio.clip = Sounds.Main;
		audio.Play();		
	}
	//drifting.	
	public IEnumerator DriftAudio()
	{
		audio.Stop();
		audio.loop = false;
		audio.clip = Sounds.Drift;
		audio.Play();
		yield return new WaitForSeconds(Sounds.Drift.length);
		audio.Stop();
		audio.clip = Sounds.Main;
		audio.loop = true;
		audio.Play();
	}
	#endregion
}
