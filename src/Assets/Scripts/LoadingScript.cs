/*
 * Waits until it has been active for more than 3 seconds, then loads the scene named by the static
 * LevelName asynchronously. When loading finishes it resets its timer and stays active only if
 * DontHideAutomat is set.
 */
using UnityEngine;
using System.Collections;

public class LoadingScript : Singleton<LoadingScript>
{
    /// <summary>
    /// Static, so menu code can set the scene to load before this object is shown.
    /// </summary>
    public static string LevelName = "Garage";
    public bool DontHideAutomat;

    void Start()
    {
        Application.runInBackground = true;
    }

    private float _timer;
    private bool _loading;
    void Update()
    {
        // Stops the timer from starting a second load while one is still running.
        if (_loading) return;

        _timer += Time.deltaTime;
        if (_timer > 3f)
        {
            _loading = true;
            StartCoroutine(LoadLevel());
        }
    }

    IEnumerator LoadLevel()
    {
        GameTools.Log("Loading Level: " + LevelName);

        var loading = Application.LoadLevelAsync(LevelName);
        yield return loading;

        _timer = 0;
        _loading = false;
        gameObject.SetActive(DontHideAutomat);        
    }
}
