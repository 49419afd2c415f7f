/*
 * Fades a full-screen Image between opaque and clear, each fade lasting fadeTime seconds, and
 * loads a new scene at the end of a fade-out. Awake makes the image opaque and registers the first
 * instance, Start begins a fade-in, and FadeToScene starts a fade-out. Update runs one flagged
 * fade per frame, checking the flags in a fixed order. When a fade to clear ends, the object is
 * deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeManager : MonoBehaviour
{
	private static FadeManager _instance = null;
	public static FadeManager Instance
	{
		get
		{
			return _instance;
		}
	}

    public float fadeTime = 0.25f;

	public bool isInFadeOut = false;
	public bool isInFadeIn = false;
	
	
	public  bool isInFadeInFadeOutIn = false;
	public  bool isInFadeInFadeOutOut = false;
	
	public bool newFadeIn = true;
	
	public string nextScene;
	public Image screen;

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        Color tempColor = screen.color;
		tempColor.a = 1f;
		screen.color = tempColor;
		
        newFadeIn = true;
		
		if (_instance == null)
		{
			_instance = this;
		}
    }

    void Start()
    {
        isInFadeIn = true;
		Color tempColor = screen.color;
		tempColor.a = 1f;
		screen.color = tempColor;
    }

     public void FadeToScene(string sceneName)
	{
		nextScene = sceneName;
		
		gameObject.SetActive(true);
		
		isInFadeOut = true;
	}

    

	



    // Update is called once per frame

   

    void Update()
    {
        if (isInFadeIn)
        {
			// The first fade-in frame changes nothing, so the scene stays fully covered for one
			// frame.
			if (newFadeIn)
			{
				newFadeIn = false;
				return;
			}
			
            Color color = screen.color;
            // Alpha moves by deltaTime / fadeTime each frame; with fadeTime 0.25, a full fade
            // takes a quarter of a second.
            color.a -= Time.deltaTime / fadeTime;
            screen.color = color;
            if (color.a < 0f)
            {
                color.a = 0f;
                isInFadeIn = false;
				gameObject.SetActive(false);
            }
        }
        else if (isInFadeOut)
        {
            
            Color color = screen.color;
            color.a += Time.deltaTime / fadeTime;
            screen.color = color;
            if (color.a >= 1f)
            {
                color.a = 1f;
                isInFadeOut = false;
				Application.LoadLevel(nextScene);
            }
        }
		else if (isInFadeInFadeOutIn)
		{
			// Flash: fades to opaque, then hands over to the flag below to fade back to clear.
			Color color = screen.color;
			color.a += Time.deltaTime / fadeTime;
			screen.color = color;
			if (color.a >= 1f)
			{
				color.a = 1f;
				isInFadeInFadeOutIn = false;
				isInFadeInFadeOutOut = true;
			}
		}
		else if (isInFadeInFadeOutOut)
		{
			Color color = screen.color;
			color.a -= Time.deltaTime / fadeTime;
			screen.color = color;
			if (color.a < 0f)
			{
				color.a = 0f;
				isInFadeInFadeOutOut = false;
				gameObject.SetActive(false);
			}
		}
    }

			public void print222(string s)
			{
			}
}
