/*
 * Shows a message on a panel for a set number of seconds, from a single instance kept across scene
 * loads; a new toast replaces one still showing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ToastManager : MonoBehaviour {
    private static ToastManager _instance = null;
    public static ToastManager Instance {
        get {return _instance;}
    }

    public GameObject panel;
    public Text text;
    public int lineLimit = 30;

    void Awake () {
        if(_instance == null) {
            _instance = this;
        }
        else {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void ShowToast (string message, int type, float seconds) {
        // Without this, the earlier toast's timer would hide the panel while the new message is
        // still due.
        StopAllCoroutines();
        StartCoroutine(IShowToast(message, seconds));
    }

    IEnumerator IShowToast (string message, float seconds) {
        text.text = TextManager.Instance.GetPersianTextWithEnter(message, lineLimit);
        panel.SetActive(true);
        yield return new WaitForSeconds(seconds);
        panel.SetActive(false);
    }
}
