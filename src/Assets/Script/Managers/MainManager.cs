using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainManager : MonoBehaviour {
    private static MainManager _instance = null;
    public static MainManager Instance {
        get {return _instance;}
    }

    public GameObject videoButton;
    public Text coinText;

    void Awake () {
        _instance = this;
    }

    void Start () {
        StartCoroutine(HandleVideoAd2());
    }

    // The coins change by videos and purchases: the text follows them.
    void Update () {
        SetScreen();
    }

    public void SetScreen () {
        if(UserData.Instance.isFull) {
            coinText.text = "-";
        }
        else {
            coinText.text = UserData.Instance.coin.ToString();
        }
    }

    // After a coin video: the button waits for the next zone-0 ad.
    public IEnumerator HandleVideoAd2 () {
        videoButton.SetActive(false);
        SetScreen();
        yield return null;
        AndroidBridge.Instance.requestAd(0, true);
    }
}
