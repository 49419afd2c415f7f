/*
 * Holds player choices and saved state in a single instance kept across scene loads. Awake reads
 * the coin count and the ad and full flags from PlayerPrefs; within this class only ChangeCoin
 * writes back, saving at once.
 */
using UnityEngine;

public class UserData : MonoBehaviour {
    private static UserData _instance = null;
    public static UserData Instance {
        get {return _instance;}
    }

    public Sprite[] backSprite;
    public int currentBack;
    public Sprite[] fieldSprite;
    public int currentField;
    public bool isFast;
    public string username;
    public string[] allnames;
    public int gameDifficulty;
    public bool isGameWithSaras;
    public bool win;
    public bool lose;
    public int coin;
    public bool hasAdd;
    public bool isFull;
    public string[] bazaarSKUNames = new string[6];
    public string lastSku;

    void Awake () {
        if(_instance == null) {
            _instance = this;
        }
        else {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);

        coin = PlayerPrefs.GetInt("coin", 0);
        // An absent adv key reads as 1, so hasAdd starts true on a first run; an absent full key
        // reads as 0, so isFull starts false.
        hasAdd = PlayerPrefs.GetInt("adv", 1) == 1;
        isFull = PlayerPrefs.GetInt("full", 0) == 1;
    }

    public void ChangeCoin(int amount) {
        coin += amount;
        PlayerPrefs.SetInt("coin", coin);
        PlayerPrefs.Save ();
    }
}
