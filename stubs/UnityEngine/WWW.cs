// Stand-in for Unity's WWW: a real HTTP GET in the background.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task download;
		byte[] bytes = new byte[0];
		string failure;

		public WWW(string url)
		{
			download = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage response = await client.GetAsync(url);
					bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					failure = e.Message;
				}
			});
		}

		public bool isDone { get { return download.IsCompleted; } }
		/// <summary>
		/// Only ever 0 or 1; Unity's WWW reports fractional progress during the download.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? failure : null; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(bytes) : string.Empty; } }

		public Texture2D texture
		{
			get
			{
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(bytes);
				return texture;
			}
		}
	}
}
