/*
 * Two read-only holders for ad banners, each bundling an ad URL, a texture and a slot id, which is
 * a string in one and an int in the other. The parameterless constructors leave every property
 * null or zero, and the private setters allow no later change from outside.
 */
using UnityEngine;

public class IasBackscreenBannerDetails
{
    public string AdUrl { get; private set; }
    public Texture AdTexture { get; private set; }
    public string SlotId { get; private set; }

    public IasBackscreenBannerDetails(string adUrl, Texture adTexture, string slotId)
    {
        AdUrl = adUrl;
        AdTexture = adTexture;
        SlotId = slotId;
    }

	public IasBackscreenBannerDetails() {}

};

public class IasMainBannerDetails
{
    public string AdUrl { get; private set; }
    public Texture AdTexture { get; private set; }
    public int SlotId { get; private set; }

    public IasMainBannerDetails(string adUrl, Texture adTexture, int slotId)
    {
        AdUrl = adUrl;
        AdTexture = adTexture;
        SlotId = slotId;
    }

	public IasMainBannerDetails() {}

};
