/*
 * Plain data holder for one ad: sprite, AdType, full-screen flag, three strings and a priority.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnanasAd {
	public Sprite image;
    public AdType type;
    public bool isFullScreen;
    public string adtoken = string.Empty;
    public string link = string.Empty;
    public string metadata = string.Empty;
    public int priority = 1;
}
