/*
 * Connects the game to Android-side services: rewarded video ads through the Tapsell SDK, in-app
 * purchases through a native purchase activity, and native helpers for toasts, rating, e-mail,
 * timers and alarms. A single instance survives scene loads and is reached through Instance. Video
 * ads work in slots. requestAd(i) fills ad[i] and available[i] for zone zoneIds[i], ShowAd(i)
 * plays the stored ad, and the reward listener set in Start grants that slot's reward and empties
 * it. Purchases record the chosen sku in UserData, and PurhcaseSucceed grants coins or ad-free
 * status by the sku's index.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AndroidBridge : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    private static AndroidBridge _instance = null;
    /// <summary>
    /// Passed to the purchase activity with every purchase request.
    /// </summary>
    public string base64;
    public static AndroidBridge Instance {
        get {return _instance;}
    }
    
    /// <summary>
    /// Tapsell zone ids set in the inspector; slot i of available and ad belongs to zoneIds[i]. The
    /// reward listener compares results against zoneIds[0] through [3], so it expects at least four
    /// entries.
    /// </summary>
    public string[] zoneIds;
    /// <summary>
    /// One flag and one ad id per zone, sized in Awake; ad[i] is null whenever nothing is loaded
    /// for that slot.
    /// </summary>
    public List<bool> available = new List<bool> ();
    public List<string> ad = new List<string> ();

    void Awake () {
        if(_instance == null) {
            _instance = this;
        }
        else {
            // Destroy takes effect at the end of the frame, so the rest of Awake still runs for
            // this copy.
            Destroy(this.gameObject);
        }

        // Sizes both lists to match zoneIds so requestAd and ShowAd can index them by slot.
        for (int i = 0; i < zoneIds.Length; i++) {
            available.Add (false);
            ad.Add(null);
        }

        DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start () {
        // Sets up the SDK and its reward listener once; requestAd and ShowAd depend on this having
        // run.
        Tapsell.initialize("YOUR_TAPSELL_APP_KEY");
        Debug.Log("Version: " + Tapsell.getVersion());

        Tapsell.setDebugMode(true);
        Tapsell.setAutoHandlePermissions (true);
        Tapsell.setMaxAllowedBandwidthUsagePercentage(50);

        // Runs when a shown video closes. A completed and rewarded view grants the slot's reward.
        // Slot 0 adds 100 coins and starts MainManager.HandleVideoAd2, slot 1 sets
        // GameManager.isStartLastDast, slot 2 adds 200 coins, and slot 3 sets
        // GameManager.isReshuffleWithTapsell. The matched slot is emptied either way, so it needs
        // a new requestAd before it can play again.
        Tapsell.setRewardListener(delegate(TapsellAdFinishedResult result) {
            if (result.completed && result.rewarded) {
                // Zones are checked in slot order; a zoneId matching no slot grants nothing.
                if (result.zoneId.Equals (zoneIds[0])) {
                    ad[0] = null;
                    available[0] =  false;
                    ToastManager.Instance.ShowToast ("100 سکه هدیه اضافه شد!",1,2);
                    UserData.Instance.ChangeCoin(100);
                    SoundManager.Instance.PlayPurchaseSound();
                    StartCoroutine(MainManager.Instance.HandleVideoAd2());
                } else if (result.zoneId.Equals (zoneIds[1])) {
                    ad[1] = null;
                    available[1] = false;
                    GameManager.Instance.isStartLastDast = true;
                }
                else if (result.zoneId.Equals (zoneIds[2])) {
                    ad[2] = null;
                    available[2] = false;
                    ToastManager.Instance.ShowToast ("200 سکه هدیه اضافه شد!",1,2);
                    UserData.Instance.ChangeCoin(200);
                    SoundManager.Instance.PlayPurchaseSound();
                }
                else if (result.zoneId.Equals (zoneIds[3])) {
                    ad[3] = null;
                    available[3] = false;
                    GameManager.Instance.isReshuffleWithTapsell = true;
                }
            } else {
                // Any other outcome grants nothing. Slots 0 and 2 show a toast, slot 1 sets
                // isDontHaveAddForLastDast, and slot 3 shows a toast and hides
                // GameManager.videoButton. HandleVideoAd2 then starts whichever slot it was.
                if (result.zoneId.Equals (zoneIds[0])) {
                    ad[0] = null;
                    available[0] = false;
                    ToastManager.Instance.ShowToast ("خطا، ویدئو را تا انتها تماشا کنید تا به شما سکه اضافه شود!", 2,4);
                } else if (result.zoneId.Equals (zoneIds[1])) {
                    ad[1] = null;
                    available[1] = false;
                    GameManager.Instance.isDontHaveAddForLastDast = true;
                } else if (result.zoneId.Equals (zoneIds[2])) {
                    ad[2] = null;
                    available[2] = false;
                    ToastManager.Instance.ShowToast ("خطا، ویدئو را تا انتها تماشا کنید تا به شما سکه اضافه شود!", 2,4);
                }
                else if (result.zoneId.Equals (zoneIds[3])) {
                    ad[3] = null;
                    available[3] = false;
                    ToastManager.Instance.ShowToast ("خطا، ویدئو را تا انتها تماشا کنید!", 2,4);
                    GameManager.Instance.videoButton.SetActive(false);
                }

                StartCoroutine(MainManager.Instance.HandleVideoAd2());
            }

            return;
        });
    }
    
    // Update is called once per frame
    void Update () {
        
    }

    /// <summary>
    /// Requests an ad for zone zoneIds[id], passing cached to the SDK unchanged. By their log
    /// messages, the five delegates handle ad available, no ad, error, no network and expiring.
    /// Each one updates available[id] and ad[id] for this slot only.
    /// </summary>
    public void requestAd(int id, bool cached) {
        Tapsell.requestAd(zoneIds [id], cached, delegate(TapsellResult result) {
            Debug.Log ("Action: onAdAvailable");
            // The SDK's ad id is what ShowAd later plays; slot 0 turns on the main menu video
            // button and slot 3 turns on the in-game one.
            available [id] = true;
            ad[id] = result.adId;
            
            if (id == 0) {
                MainManager.Instance.videoButton.SetActive (true);
            } else if(id == 1) {
            } 
            else if(id == 2) {
            }
            else if(id == 3) {
                GameManager.Instance.videoButton.SetActive (true);
            }

            return;
        }, delegate(string zoneId) {
            Debug.Log("No Ad Available");
            // No ad: slot 0 hides its button and slot 1 sets isDontHaveAddForLastDast; slot 3's
            // button is left as it was.
            available [id] = false;
            ad [id] = null;

            if (id == 0) {
                MainManager.Instance.videoButton.SetActive (false);
            } else if(id == 1) {
                GameManager.Instance.isDontHaveAddForLastDast = true;
            } 
            else if(id == 2) {
            }
            else if(id == 3) {
            }

            return;
        }, delegate(TapsellError error) {
            Debug.Log(error.error);
            // An error gets the same handling as having no ad.
            available [id] = false;
            ad [id] = null;

            if (id == 0) {
                MainManager.Instance.videoButton.SetActive (false);
            } else if(id == 1) {
                GameManager.Instance.isDontHaveAddForLastDast = true;
            } 
            else if(id == 2) {                
            }
            else if(id == 3) {
            }

            return;
        }, delegate (string zoneId) {
            // No network gets the same handling as having no ad.
            Debug.Log ("No Network");
            ad [id] = null;
            available [id] = false;
            if (id == 0) {
                MainManager.Instance.videoButton.SetActive (false);
            } else if(id == 1) {
                GameManager.Instance.isDontHaveAddForLastDast = true;
            } 
            else if(id == 2) {
            }
            else if(id == 3) {
            }

            return;
        }, delegate(TapsellResult result) {
            // An expired ad is dropped and the same zone is requested again with the same cached
            // flag, so the slot refills without any caller asking.
            Debug.Log("Expiring");
            available [id] = false;
            ad [id] = null;
            requestAd(id, cached);
            
            return;
        });
    }

    /// <summary>
    /// Plays the ad stored for slot id, locked to landscape, with back enabled and a dialog shown.
    /// available[id] drops to false before the call, and the reward listener later clears ad[id].
    /// </summary>
    public void ShowAd(int id) {
        available [id] = false;

        TapsellShowOptions options = new TapsellShowOptions ();
        options.backDisabled = false;
        options.immersiveMode = false;
        options.rotationMode = TapsellShowOptions.ROTATION_LOCKED_LANDSCAPE;
        options.showDialog = true;
        Tapsell.showAd (ad[id], options);
    }

    public void PurhcaseFailed(string result) {
        ToastManager.Instance.ShowToast ("پرداخت ناموفق", 2,2);
    }

    /// <summary>
    /// Handles a purchase result of the form sku,purchaseData, split at the first comma. For
    /// example, "p,xyz" gives sku p and purchaseData xyz. When purchaseData is exactly 24
    /// characters nothing is granted; otherwise the sku is looked up in UserData.bazaarSKUNames,
    /// and its index decides the reward.
    /// </summary>
    public void PurhcaseSucceed(string result) {
        int dot = result.IndexOf(",");
        string sku = result.Substring(0, dot);
        string purchaseData = result.Substring (dot + 1, result.Length - dot - 1);

        if (purchaseData.Length == 24) {

        }
        else {
            for(int i=0;i<UserData.Instance.bazaarSKUNames.Length;i++) {
                if(sku.Equals(UserData.Instance.bazaarSKUNames[i])) {

                    // Indices 0 to 3 add 5000, 12000, 40000 and 125000 coins. Index 4 turns ads
                    // off and stores adv=0. Index 5 also marks the full version, stores full=1 and
                    // shows - in place of the coin count. The purchase sound plays for every
                    // matching index, including ones with no case here.
                    switch(i) {                    
                    case 0:
                        UserData.Instance.ChangeCoin(5000);
                        break;
                    case 1:
                        UserData.Instance.ChangeCoin(12000);
                        break;
                    case 2:
                        UserData.Instance.ChangeCoin(40000);
                        break;
                    case 3:
                        UserData.Instance.ChangeCoin(125000);
                        break;
                    case 4:
                        UserData.Instance.hasAdd = false;
                        
                        // PlayerPrefs keep the ad-free state across launches; Save writes it to
                        // disk immediately.
                        PlayerPrefs.SetInt("adv", 0);
                        PlayerPrefs.Save ();
                        break;
                    case 5:
                        UserData.Instance.isFull = true;
                        UserData.Instance.hasAdd = false;
                        
                        PlayerPrefs.SetInt("adv", 0);
                        PlayerPrefs.SetInt("full", 1);
                        
                        if(UserData.Instance.isFull) {
                            MainManager.Instance.coinText.text = "-";
                        }
                        PlayerPrefs.Save ();
                        break;
                    }
                    
                    SoundManager.Instance.PlayPurchaseSound();
                }
            }
        }
    }

    public void SetDeviceID(string result) {
    }

    public void HasApplication(string _result) {
        if(_result.Equals("1")) {
        }
    }
    
    /// <summary>
    /// Each native helper follows one pattern: it opens the UnityPlayer class and its
    /// currentActivity, then calls a static method of the native helper class by name with the
    /// given arguments. The using blocks release the Java references after the call.
    /// </summary>
    public void SendAPK(string package) {
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.mtz.nativecode.AndroidNative");
                ajc.CallStatic ("SendAPK", package);
            }
        }
    }
    
    /// <summary>
    /// Hands link to the native Rate method as it is.
    /// </summary>
    public void Rate(string link) {
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.mtz.nativecode.AndroidNative");
                ajc.CallStatic ("Rate", link);
            }
        }
    }
    
    public void ShowToast(string str) {
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.mtz.nativecode.AndroidNative");
                ajc.CallStatic ("ShowToast", str);
            }
        }
    }
    
    /// <summary>
    /// Passes recipient, subject and body in that order to the native SendEmail method.
    /// </summary>
    public void SendEmail(string to, string subject, string text) {
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.mtz.nativecode.AndroidNative");
                ajc.CallStatic ("SendEmail", to, subject, text);
            }
        }
    }
    
    /// <summary>
    /// This and the next three timer calls pass no arguments and call void static methods, so
    /// nothing comes back to C# from them here.
    /// </summary>
    public void ResetTimer () { 
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.mtz.nativecode.AndroidNative");
                ajc.CallStatic ("ResetTimer");
            }
        }
    }
    
    public void GetTimer () { 
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.mtz.nativecode.AndroidNative");
                ajc.CallStatic ("GetTimer");
            }
        }
    }
    
    public void StartTimerService () { 
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.mtz.nativecode.AndroidNative");
                ajc.CallStatic ("StartTimerService");
            }
        }
    }
    
    public void StopTimerService () { 
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.mtz.nativecode.AndroidNative");
                ajc.CallStatic ("StopTimerService");
            }
        }
    }
    
    /// <summary>
    /// Hands the alarm id, title, body and sec to native code in this order.
    /// </summary>
    public void SetAlarm (int id, string title, string body, int sec) { 
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.mtz.nativecode.AndroidNative");
                ajc.CallStatic ("SetAlarm", id, title, body, sec);
            }
        }
    }
    
    public void CancelAlarm (int id) { 
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.mtz.nativecode.AndroidNative");
                ajc.CallStatic ("CancenlAlarm", id);
            }
        }
    }

    /// <summary>
    /// Reopens the purchase activity for the sku recorded by the last DoPurchase or
    /// DoPurchaseWithCheck, with all three trailing flags set to true.
    /// </summary>
    public void SucceedLastPurchase () {
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.bazaar.purchase.BuyActivity");
                ajc.CallStatic ("OpenActivityForPurchase", UserData.Instance.lastSku,AndroidBridge.Instance.base64, true, true, true);
            }
        }
    }

    /// <summary>
    /// Records sku for SucceedLastPurchase, then opens the purchase activity. The fourth argument
    /// is the negation of isConsumable, so the default false sends true and passing true sends
    /// false.
    /// </summary>
    public void DoPurchase (string sku, bool isConsumable = false) {
        isConsumable = !isConsumable;
        UserData.Instance.lastSku = sku;
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.bazaar.purchase.BuyActivity");
                ajc.CallStatic ("OpenActivityForPurchase", sku, base64, true, isConsumable, false);
            }
        }
    }

    /// <summary>
    /// Works like DoPurchase but fixes the fourth argument at true, the same as calling
    /// DoPurchase(sku) with the default.
    /// </summary>
    public void DoPurchaseWithCheck (string sku) {
        UserData.Instance.lastSku = sku;
        using (AndroidJavaClass jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                using AndroidJavaClass ajc = new AndroidJavaClass ("com.bazaar.purchase.BuyActivity");
                ajc.CallStatic ("OpenActivityForPurchase", sku, base64, true, true, false);
            }
        }
    }

}
