/*
 * Shows an ad image and opens its store link. Each frame until loaded, it checks whether
 * GameManager reports ads ready for its kind of screen (back screen or main). It then fetches the
 * texture and URL for its Id, adds a BoxCollider so it can be clicked, and makes the image
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class IASBanner : MonoBehaviour {
    public bool IsBackscreen;    
    public int Id;

    private RawImage _texture;
    private string _url;
    private bool _loaded;
		
	void Awake () 
    {
        _texture = GetComponent<RawImage>();
        _texture.enabled = false;
	}

    /// <summary>
    /// Clearing the flag here makes the banner fetch its ad again every time it is re-enabled.
    /// </summary>
    void OnEnable()
    {
        _loaded = false;
    }

    void Update()
    {
        if (!_loaded)
        {
            if ((IsBackscreen && GameManager.Instance.BackscreenAdsReady) || (!IsBackscreen && GameManager.Instance.MainAdsReady))
            {                
                _texture.texture = GameManager.Instance.GetAdTexture(IsBackscreen, Id,  ref _url);
                _texture.gameObject.AddComponent<BoxCollider>();
                _texture.enabled = true;              
                _loaded = true;
            }
        }
    }

    public void MouseDown()
    {
        // The analytics label keeps only what follows the store prefix in the URL; a URL without
        // that prefix is logged whole.
        GoogleAnalytics.Instance.LogEvent(IsBackscreen ? "PreClose IAS Clicks" : "IAS Clicks", "Screen: " + Id + ", URL: " + _url.Replace("https://play.google.com/store/apps/details?id=", string.Empty));
        Application.OpenURL(_url);
    }
}
