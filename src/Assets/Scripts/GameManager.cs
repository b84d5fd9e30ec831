/*
 * Loads user data at start and keeps the race flag and the chosen car index. It also pulls two ad
 * lists over HTTP in coroutines that run side by side, and opens a pre-close window when Escape is
 * pressed. FetchBackscreenAds fills BackscreenAds in JSON order. FetchMainAds sorts slots by a
 * digit of their id, downloads each image, then groups the banners by slot with SplitList into
 * MainAds. Each fetch sets its ready flag only after its list is filled. GetAdTexture reads the
 * lists by index, so calling it before the matching flag is set can reach past the entries loaded
 * so far.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// GetAdTexture uses this as a fallback index into BackscreenAds, so 3 selects the fourth
    /// back-screen banner.
    /// </summary>
    private const int BackscreenAdLimit = 3;
    private const string IasStaticAds = "http://ads.example/31.json";

    public List<GameObject> PlayerCars;
    public List<Color> MiniMapColors;
    /// <summary>
    /// Garage writes this only while browsing a car whose index is within the unlocked range, so it
    /// keeps the last unlocked car the player viewed.
    /// </summary>
    public int PlayerCarIndex;
    
    public string JsonUrl;
    public string BundleId;
    public string GameUrl;
    public GameObject PreCloseWindow;
   
  
    [HideInInspector] public int UnlockedLevel;
    [HideInInspector] public int LevelIndex;
    [HideInInspector] public bool BackscreenAdsReady;
    [HideInInspector] public bool MainAdsReady;
    [HideInInspector] public bool Preclose;
    /// <summary>
    /// GameStartCamera sets this to true when its countdown ends, and GameplayUI sets it back to
    /// false on Menu, Play Again and Restart.
    /// </summary>
    [HideInInspector] public bool Race;
    public List<IasBackscreenBannerDetails> BackscreenAds;
    /// <summary>
    /// The outer index is the slot number minus one: SplitList puts slot 1 at index 0, slot 2 at
    /// index 1, and so on.
    /// </summary>
    public List<List<IasMainBannerDetails>> MainAds;

    private void Start()
    {
        // Time scale is global and both the pause menu and the pre-close window set it to 0, so it
        // is put back to 1 here.
        Time.timeScale = 1;
        UserData.Load();
        BackscreenAds=new List<IasBackscreenBannerDetails>();
        MainAds=new List<List<IasMainBannerDetails>>();
        StartCoroutine(FetchBackscreenAds());
        StartCoroutine(FetchMainAds());
        // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on while the game runs.
        Screen.sleepTimeout = -1;
    }
    
    private void Update()
    {
        // Preclose stops a second Escape from opening another window while one is already open.
        if (!Preclose && Input.GetKeyDown(KeyCode.Escape))
        {
            AudioListener.volume = 0;
            Instantiate(PreCloseWindow);
            Time.timeScale = 0;
            Preclose = true;
            GoogleAnalytics.Instance.LogEvent("Back Screen", "Opened");
            AdMob_Manager.Instance.hideBanner(true);
        }
    }

    private IEnumerator FetchBackscreenAds()
    {
        var jsonWWW = new WWW(IasStaticAds);
        yield return jsonWWW;

        // If the request fails or returns an empty body, the coroutine stops here and
        // BackscreenAdsReady stays false.
        if (!string.IsNullOrEmpty(jsonWWW.error) || string.IsNullOrEmpty(jsonWWW.text))
            yield break;
        
        var rootNode = JSON.Parse(jsonWWW.text);
        var slotsArray = rootNode["slots"].AsArray;
        
        foreach (JSONNode node in slotsArray)
        {
            string sloturl = node["adurl"];
            string slotimg = node["imgurl"];
            string slotid = node["slotid"];

            // Slots whose ad URL contains this game's BundleId are skipped, so the game never
            // lists itself.
            if (sloturl.Contains(BundleId))
                continue;
            
            WWW imgWWW = new WWW(slotimg);
            // Images download one after another, and each banner is added only after its image has
            // arrived.
            yield return imgWWW;
            BackscreenAds.Add(new IasBackscreenBannerDetails(sloturl, imgWWW.texture, slotid));
            
            imgWWW.Dispose();
            yield return null;
        }

        jsonWWW.Dispose();
        BackscreenAdsReady = true;
    }

    private IEnumerator FetchMainAds()
    {
        var jsonWWW = new WWW(JsonUrl);
        yield return jsonWWW;
        
        var rootNode = JSON.Parse(jsonWWW.text);

        var sorted = SortJsonAscending(rootNode);
        
        jsonWWW.Dispose();

        var mainAdsContainer = new List<IasMainBannerDetails>();
        foreach (JSONNode node in sorted)
        {
            string sloturl = node["adurl"];
            string slotimg = node["imgurl"];
            string slotid = node["slotid"];
            if (sloturl.Contains(BundleId)) continue;

            var imgWww = new WWW(slotimg);
            yield return imgWww;
            // The first character of slotid is parsed as the group number, so a slotid such as
            // "2b" puts the banner in group 2. SplitList relies on this number.
            mainAdsContainer.Add(new IasMainBannerDetails(sloturl, imgWww.texture, int.Parse(slotid[0].ToString())));
            imgWww.Dispose();
        }

        // SplitList only appends, so MainAds grows from the empty list made in Start.
        SplitList(mainAdsContainer, ref MainAds);
        MainAdsReady = true;
    }

    private JSONArray SortJsonAscending(JSONNode rootNode)
    {
        // The sort key is the single character at index 1 of the node's serialized text, parsed as
        // a digit, so slots come out grouped in ascending slot order.
        var ordered = from item in rootNode["slots"].AsArray.Cast<JSONNode>()
            let slotId = int.Parse(item["slotid"].ToString()[1].ToString())
            select new KeyValuePair<int, string>(slotId, item.ToString())
            into keyValue
            orderby keyValue.Key
            select keyValue;
        
        // Each sorted entry is re-parsed from its saved text to build a fresh array.
        var array = new JSONArray();

        foreach (var slot in ordered)
            array.Add(JSON.Parse(slot.Value));

        return array;
    }
    
    public void SplitList(List<IasMainBannerDetails> mainList, ref List<List<IasMainBannerDetails>> splittedList)
    {
        // Groups are collected for slot 1, 2, 3 and so on, stopping at the first number with no
        // banners. For slot ids {1, 1, 2, 4}, this gives two groups and drops slot 4.
        var currentIndex = 1;

        while (true)
        {
            List<IasMainBannerDetails> ad = mainList.Where(banner => banner.SlotId == currentIndex).ToList();
            if (ad.Count > 0)
            {
                splittedList.Add(ad);
                currentIndex++;
            }
            else
            {
                break;
            }
        } 
    }

    public Texture GetAdTexture(bool isBackScreen, int id, ref string url)
    {
        if (isBackScreen)
        {
            // For back-screen ads, id is 1-based: id 1 reads BackscreenAds[0].
            url = BackscreenAds[id - 1].AdUrl;
            if (url.Contains(BundleId))
            {
                // If the chosen banner points at this game's own bundle, the banner at
                // BackscreenAdLimit is returned instead, together with its URL.
                url = BackscreenAds[BackscreenAdLimit].AdUrl;
                return BackscreenAds[BackscreenAdLimit].AdTexture;
            }
            else
            {
                return BackscreenAds[id - 1].AdTexture;
            }
        }
        
        // Random.Range with int arguments excludes the maximum, so any banner in the group can be
        // picked. Here id is 0-based, so id 0 means slot 1.
        int rnd = UnityEngine.Random.Range(0, MainAds[id].Count);
        url = MainAds[id][rnd].AdUrl;
        return MainAds[id][rnd].AdTexture;
    }
    
    
}
