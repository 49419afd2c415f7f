// Stand-in for the Adad banner-ad plugin: it only keeps whether the banner shows.
using UnityEngine;

public class AdadPlugin : MonoBehaviour
{
	public bool bannerShown { get; private set; }

	public void EnableBannerAds() { bannerShown = true; }

	public void DisableBannerAds() { bannerShown = false; }
}
