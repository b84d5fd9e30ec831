using UnityEngine;

/// <summary>
/// The GameObject name must be an integer string; it becomes Level.Number.
/// </summary>
public class LevelButton : MonoBehaviour {

    public Level Level;
    public string LevelName;
	// Use this for initialization
	void Awake () 
    {
        //set text (Level Name)
        GetComponentInChildren<UnityEngine.UI.Text>().text = name;
        
        //Prepare Level
        Level.Number = System.Convert.ToInt32(name);
        Level.LevelName = LevelName;
	}
}
