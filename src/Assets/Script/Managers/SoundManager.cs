/*
 * Plays sound effects through one AudioSource, held by a single instance kept across scene loads.
 * Each method passes its clip to PlayOneShot, so sounds layer instead of cutting each other off,
 * and none of them loops.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    private static SoundManager _instance = null;
    public static SoundManager Instance {
        get {return _instance;}
    }

    public AudioSource source;
    public AudioClip shoveSound;
    public AudioClip shuffleSound;
    public AudioClip hokmSound;
    public AudioClip placeSound;
    public AudioClip impactSound;
    public AudioClip buttonSound;
    public AudioClip purchaseSound;

    void Awake () {
        // The first copy becomes the instance; a later one, such as from reloading its scene,
        // destroys its own GameObject and skips DontDestroyOnLoad.
        if(_instance == null) {
            _instance = this;
        }
        else {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void PlayShoveSound () { source.PlayOneShot(shoveSound); }
    public void StartShuffleSound () { source.PlayOneShot(shuffleSound); }
    public void PlayHokmSound () { source.PlayOneShot(hokmSound); }
    public void PlayPlaceSound () { source.PlayOneShot(placeSound); }
    public void StartImpactSound () { source.PlayOneShot(impactSound); }
    public void StartButtonSound () { source.PlayOneShot(buttonSound); }
    public void PlayPurchaseSound () { source.PlayOneShot(purchaseSound); }
}
