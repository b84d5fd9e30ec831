using UnityEngine;

/// <summary>
/// Arrow steers. For keyboard-pressable steering with a delta
/// </summary>
public class ArrowSteers : MonoBehaviour
{
	float _delta;
	
	#region Unity Callback
	void Update()
	{
		// Steering changes by ±2 per second while a key is held. No clamp is applied here.
		Acar.Instance.SteerInput += _delta * Time.deltaTime;
	}
	
	void OnPress(bool pressed)
	{
		//adding or substracting depending on the bool .
		if (pressed)
		{
			// Only objects named "Left" or "Right" set a delta; other names leave it unchanged.
			switch (name)
			{
			case "Left":
				_delta = -2;
				break;
			case "Right":
				_delta = 2;
				break;
			default:
				break;
			}
		}
		else
		{
			_delta = 0;
			// Releasing the key recentres the steering at once.
			Acar.Instance.SteerInput = 0;
		}
	}
	#endregion
}
