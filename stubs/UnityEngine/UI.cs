// Stand-in for Unity's UI components that the scripts hold: Image, Text, Canvas and ScrollRect.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Text : Behaviour
	{
		public string text = string.Empty;
	}

	public class Canvas : Behaviour
	{
	}

	public class ScrollRect : Behaviour
	{
	}
}

// GameManager names this namespace; LoadLevel is what it calls.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.LoadLevel(sceneName); }
	}
}
