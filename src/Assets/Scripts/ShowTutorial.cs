using UnityEngine;

public class ShowTutorial : MonoBehaviour {

	public static ShowTutorial Instance;
	// Use this for initialization
	void Awake () {
		Instance=this;
	}
	
	void Start()
	{
		// Freezes the game until the first click. Update still runs at timeScale 0, and the click
		// restarts the race timer so tutorial time is not counted.
		Time.timeScale=0;
	}
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0))
		{
			Time.timeScale=1;
			RaceManager.Instance.startTime=Time.time;
			gameObject.SetActive(false);
		}
	}
}
