/*
 * Fetches a remote list of image ads, caches the list text and each ad image on disk, and shows
 * one banner, chosen at random by priority, on a UI Image. Activate drives the work. It asks the
 * host for a version string, downloads the list only when that version differs from the one saved
 * in PlayerPrefs, and otherwise rereads the cached list. It then runs DownloadAd once per
 * non-empty line. Ads land in two static lists, banners and full-screen, which every instance
 * shares and each refresh clears first. After a refresh, later calls reuse the lists until two
 * hours have passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public enum ShowState {
	Fullscreen, FixedHeight,
}

public class Ananas : MonoBehaviour {
	public Image panel;
	/// <summary>
	/// Static, so the session flag and the timestamp below survive scene changes and are shared by
	/// all instances; lastDownloadTime is stored in DateTime ticks.
	/// </summary>
	public static bool downloadedAdsForThisSession = false;
	public static long lastDownloadTime = 0;
	/// <summary>
	/// Set to false when Activate starts and to true once at least one banner or full-screen ad is
	/// loaded.
	/// </summary>
	public bool adsReady;
	public string appname = string.Empty;
	public string host = string.Empty;
	public bool active = true;
	/// <summary>
	/// Banner ads and full-screen ads, filled by DownloadAd according to each ad's isFullScreen
	/// after its metadata is parsed.
	/// </summary>
	public static List<AnanasAd> ads = new List<AnanasAd> ();
	public static List<AnanasAd> fullscreenads = new List<AnanasAd> ();
	public ShowState showState = ShowState.FixedHeight;
	/// <summary>
	/// Indices into ads and fullscreenads of the ad currently chosen; -1 means none, which
	/// AdClicked and FullScreenAdClicked check before opening a link.
	/// </summary>
	public int currentAd = -1;
	public int currentFullScreenAd = -1;
	public int restTime = 10;
	public int adShowTime = 40;
	/// <summary>
	/// Output slot of DownloadTextFile: a coroutine cannot return a value, so callers read this
	/// field after yielding on it.
	/// </summary>
	string result = string.Empty;

	// Use this for initialization
	void Start () {
		// The panel stays hidden until Activate has a banner to put on it.
		if (panel!=null) {
			panel.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Starts a refresh without waiting; use StartShowingAds when the caller needs to wait until
	/// the ads are loaded.
	/// </summary>
	public void ShowAds() {
		active = true;
		StartCoroutine (Activate ());
	}

	/// <summary>
	/// Yielding on this from another coroutine waits until Activate has finished loading and
	/// picking.
	/// </summary>
	public IEnumerator StartShowingAds() {
		active = true;
		yield return StartCoroutine (Activate ());
	}


	/// <summary>
	/// StopAllCoroutines also aborts a download in progress; downloadedAdsForThisSession is only
	/// set after the load loop, so the next Activate starts the refresh over.
	/// </summary>
	public void DisableAds() {
		active = false;
		if(panel!=null)
			panel.gameObject.SetActive (false);
		StopAllCoroutines ();
		currentFullScreenAd = -1;
		currentAd = -1;
	}

	/// <summary>
	/// Downloads addr as text into result. It sets result to empty on a network error or when the
	/// body contains an &lt;html&gt; tag, so an HTML page counts as a failed download.
	/// </summary>
	IEnumerator DownloadTextFile(string addr) {
		WWW con = new WWW (addr);
		while(!con.isDone) {
			print("Downloaded " + (con.progress*100).ToString() + "% of " + addr);
			yield return null;
		}
			
		if(con.error != null) {
			result = string.Empty;
		}
		else if(con.text.ToLower().IndexOf("<html>")!=-1) {
			result = string.Empty;
		}
		else {
			result = con.text;
		}
	}

	/// <summary>
	/// Parses one list line of the form token:metadata:{link}{image path}{KEY=VALUE,...} and adds
	/// the ad to ads or fullscreenads. Example: t1:FS,SP:{L}{p.png}{PRIORITY=3} gives token t1, a
	/// full-screen special ad with link L, image host/mokhallafat/p.png and weight 3. A line
	/// lacking the first colon or either of the first two brace pairs logs ERR1; without a second
	/// colon the metadata is empty.
	/// </summary>
	IEnumerator DownloadAd(string a) {
		int prio = 1;
		int a00 = -1;
		int a1 = -1;
		int a2 = -1;
		int a3 = -1;
		int a4 = -1;
		int a5 = -1;
		int a6 = -1;
		
		// Each search starts after the previous hit, so the parts must appear in this order; a
		// missing step leaves every later index at -1.
		int a0 = a.IndexOf(':');
		if(a0!=-1) {
			a00 = a.IndexOf(':',a0+1);
		}
		if(a0!=-1) {
			a1 = a.IndexOf('{',a0+1);
		}
		if(a1!=-1) {
			a2 = a.IndexOf('}',a1+1);
		}
		if(a2!=-1) {
			a3 = a.IndexOf('{',a2+1);
		}
		if(a3!=-1) {
			a4 = a.IndexOf('}',a3+1);
		}
		if(a4!=-1) {
			bool dontmake = false;
			string token = a.Substring(0,a0);
			string metadata = string.Empty;
			if(a00!=-1) { metadata = a.Substring(a0+1,a00-a0-1); }
			a5 = a.IndexOf('{',a4+1);
			if(a5!=-1) {
				a6 = a.IndexOf('}',a5+1);
				if(a6!=-1) {
					// Options are comma-separated. NOTSHOWNIN equal to appname drops the ad, and
					// PRIORITY sets its weight, which defaults to 1. Example:
					// {NOTSHOWNIN=x,PRIORITY=2} skips the ad when appname is x.
					string[] notshowin = a.Substring(a5+1,a6-a5-1).Split(',');
					for(int i=0;i<notshowin.Length;i++) {
						if(notshowin[i]==string.Empty)
							continue;
						string[] splitby = notshowin[i].Trim().Split('=');
						if(splitby[0].Trim()=="NOTSHOWNIN") {
							if(appname==splitby[1].Trim()) {
								dontmake = true;
							}
						}
						else if(splitby[0].Trim()=="PRIORITY") {
							prio = int.Parse(splitby[1].Trim());
						}
					}
				}
			}
			if(!dontmake) {
				// Images are cached per token under persistentDataPath, so each token is
				// downloaded once; a new image under an old token keeps showing the cached file.
				if(!File.Exists(Application.persistentDataPath + "/ananas-data-" + token) ) {
					string addr = a.Substring(a3+1,a4-a3-1).Trim();
					string link = a.Substring(a1+1,a2-a1-1).Trim();
					WWW con = new WWW(host + "/mokhallafat/" + addr);
					
					while(!con.isDone) {
						print("Downloaded " + (con.progress*100).ToString() + "% of " + addr);
						yield return null;
					}
					
					if(con.error==null) {
						Texture2D texture = con.texture;
						// Stored as PNG so the cached branch below can read it back with
						// LoadImage.
						File.WriteAllBytes(Application.persistentDataPath + "/ananas-data-" + token, texture.EncodeToPNG());
						Sprite sprpanel = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
						
						AnanasAd newad = new AnanasAd();
						newad.link = link;
						newad.adtoken = token;
						newad.image = sprpanel;
						newad.priority = prio;
						// Flags must match exactly, with no trimming, and later flags override
						// earlier ones; for example, FS,BN yields a banner.
						string[] mdsplit = metadata.Split(',');
						for(int i=0;i<mdsplit.Length;i++) {
							if(mdsplit[i]=="FS") {
								newad.isFullScreen = true;
							}
							else if(mdsplit[i]=="BN") {
								newad.isFullScreen = false;
							}
							else if(mdsplit[i]=="NO") {
								newad.type = AdType.Normal;
							}
							else if(mdsplit[i]=="SP") {
								newad.type = AdType.Special;
							}
						}
						
						if(newad.isFullScreen) {
							fullscreenads.Add(newad);
						}
						else {
							ads.Add(newad);
						}
					}
					else {
						// When the image download fails, the ad goes into neither list.
						print(con.error);
					}
				}
				else {
					string addr = a.Substring(a3+1,a4-a3-1).Trim();
					string link = a.Substring(a1+1,a2-a1-1).Trim();
					
					Texture2D Tex2D;
					byte[] FileData;
					
					// LoadImage resizes this 1x1 texture to the dimensions of the stored image.
					Tex2D = new Texture2D(1, 1);
					FileData = File.ReadAllBytes(Application.persistentDataPath + "/ananas-data-" + token);
					Tex2D.LoadImage(FileData);
					Sprite sprpanel = Sprite.Create(Tex2D, new Rect(0, 0, Tex2D.width, Tex2D.height), Vector2.zero);
					AnanasAd newad = new AnanasAd();
					newad.link = link;
					newad.adtoken = token;
					newad.image = sprpanel;
					newad.metadata = metadata;
					newad.priority = prio;
					string[] mdsplit = metadata.Split(',');
					for(int i=0;i<mdsplit.Length;i++) {
						if(mdsplit[i]=="FS") {
							newad.isFullScreen = true;
						}
						else if(mdsplit[i]=="BN") {
							newad.isFullScreen = false;
						}
						else if(mdsplit[i]=="NO") {
							newad.type = AdType.Normal;
						}
						else if(mdsplit[i]=="SP") {
							newad.type = AdType.Special;
						}
					}
					if(newad.isFullScreen) {
						fullscreenads.Add(newad);
					}
					else {
						ads.Add(newad);
					}
				}
			}
		}
		else {
			print("ERR1");
		}
	}

	/// <summary>
	/// Coroutine behind ShowAds and StartShowingAds; adsReady stays false for the whole run.
	/// </summary>
	IEnumerator Activate() {
		bool error = false;
		adsReady = false;
		// Refreshes when nothing was loaded this session or the last load is too old.
		// 2*3600*1000*1000*10 = 72,000,000,000 ticks, which at 10,000,000 ticks per second is two
		// hours.
		if(!downloadedAdsForThisSession || (lastDownloadTime + 2L * 3600 * 1000 * 1000 * 10) < System.DateTime.Now.Ticks) {
			currentAd = -1;
			currentFullScreenAd = -1;
			// The /pust response is a version string; its text is compared with the ananasversion
			// preference and later saved as it.
			WWW con = new WWW(host + "/pust");
			while(!con.isDone) {
				print("Downloaded " + (con.progress*100).ToString() + "% of Pust");
				yield return null;
			}
			if(con.error!=null) {
				print(con.error);
				error = true;
			}
			if(con.text.ToLower().IndexOf("<html>")!=-1 || con.text.IndexOf("ERROR")!=-1) {
				print(con.text);
				error = true;
			}
			bool oldversion = false;
			
			// No saved version, or a different one, means the cached list is stale and must be
			// fetched again.
			if(!PlayerPrefs.HasKey("ananasversion")) {
				oldversion = true;
			}
			else if(PlayerPrefs.GetString("ananasversion")==con.text) {
				oldversion = false;
				print("Version up to date");
			}
			else {
				oldversion = true;
			}
			
			string gusht = string.Empty;
			// The new version is saved only after the list is downloaded and written, so a failed
			// download is tried again next time. When the version check fails and the list is
			// stale, gusht stays empty and no ads load.
			if(oldversion && !error) {
				ads.Clear();
				fullscreenads.Clear();
				
				yield return StartCoroutine(DownloadTextFile(host + "/gusht"));
				if(result.Length>0) {
					File.WriteAllText(Application.persistentDataPath + "/ananas", result);
					gusht = result;
					PlayerPrefs.SetString("ananasversion", con.text);
					PlayerPrefs.Save ();
				}
				else {
					error = true;
				}
			}
			else if(!oldversion) {
				ads.Clear();
				fullscreenads.Clear();
				gusht = File.ReadAllText(Application.persistentDataPath + "/ananas");
			}
			print(gusht);
			// One ad per line, loaded one after another; empty lines are skipped.
			string[] sp = gusht.Split('\n');
			for(int i=0;i<sp.Length;i++) {
				if(sp[i].Length>0) {
					yield return StartCoroutine(DownloadAd(sp[i]));
				}
			}
			// Set even when nothing loaded, so a failed refresh is not repeated until two hours
			// pass.
			downloadedAdsForThisSession = true;
			lastDownloadTime = System.DateTime.Now.Ticks;
		}
		else {
			print("Downloaded");
		}
		
		// Weighted pick: each priority is subtracted from a random number in [0, sum) until the
		// number goes negative. With priorities 1 and 3, sum is 4. A draw of 0 picks index 0, and
		// a draw of 1 to 3 picks index 1, so the second ad wins three times in four.
		if(ads.Count>0) {
			int sum = 0;
			for(int i=0;i<ads.Count;i++) {
				sum += ads[i].priority;
			}
			int rnd = Random.Range(0,sum);
			for(int i=0;i<ads.Count;i++) {
				rnd -= ads[i].priority;
				if(rnd<0) {
					currentAd = i;
					break;
				}
			}
			if(panel!=null)
				panel.sprite = ads[currentAd].image;
			
			if(active && panel!=null) {
				panel.gameObject.SetActive(true);
			}
			adsReady = true;
		}
		else if(fullscreenads.Count>0) {
			adsReady = true;
		}
	}

	/// <summary>
	/// Repeats Activate's weighted pick for both lists and shows the banner panel whatever the
	/// value of active.
	/// </summary>
	public void RandomAds() {
		int sum = 0;
		for(int i=0;i<ads.Count;i++) {
			sum += ads[i].priority;
		}
		int rnd = Random.Range(0,sum);
		for(int i=0;i<ads.Count;i++) {
			rnd -= ads[i].priority;
			if(rnd<0) {
				currentAd = i;
				break;
			}
		}
		if(panel!=null)
		{
			panel.sprite = ads[currentAd].image;
			panel.gameObject.SetActive(true);
		}
		
		sum = 0;
		for(int i=0;i<fullscreenads.Count;i++) {
			sum += fullscreenads[i].priority;
		}
		rnd = Random.Range(0,sum);
		for(int i=0;i<fullscreenads.Count;i++) {
			rnd -= fullscreenads[i].priority;
			if(rnd<0) {
				currentFullScreenAd = i;
				break;
			}
		}
	}

	/// <summary>
	/// Opens the link of the last chosen banner; the bounds check covers a list that a refresh
	/// emptied after the choice.
	/// </summary>
	public void AdClicked() {
		if(currentAd!=-1 && ads.Count>currentAd) {
			Application.OpenURL(ads[currentAd].link);
		}
	}

	public void FullScreenAdClicked() {
		if(currentFullScreenAd!=-1 && fullscreenads.Count>currentFullScreenAd) {
			Application.OpenURL(fullscreenads[currentFullScreenAd].link);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
	
}
