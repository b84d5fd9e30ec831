using UnityEngine;

/// <summary>
/// Button click sound. for playing gui button sounds(just attach to an empty object and call click)
/// </summary>
public class ButtonClickSound : Singleton<ButtonClickSound>
{
	/// <summary>
	/// Plays audio for ugui "Event Triggers".
	/// </summary>
	public void Click()
	{
		// Volume is reapplied on every click, so a changed sound setting applies to the next
		// click.
		audio.volume = UserData.Sound;
		audio.Play();
	}
}
