// Stand-in for Unity's value types and small static classes: Vector3, Vector2, Rect, Color, Mathf,
// Random, Time (moved by Engine's fixed steps, not by the wall clock), Screen, Input and Debug.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(Vector3 a, float d) { return d * a; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		// Integer range: max excluded.
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

		// Float range: max included.
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.frameTime; } }
		public static float time { get { return Engine.frame * Engine.frameTime; } }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		/// <summary>
		/// This stub only stores the value; in Unity it also controls the device's screen dimming.
		/// </summary>
		public static int sleepTimeout { get; set; }
	}

	public enum KeyCode
	{
		Escape,
	}

	public static class Input
	{
		// True during the one frame after the host pressed the key (Engine.PressKey).
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
	}

	public static class Debug
	{
		/// <summary>
		/// Writes to standard error here; Unity logs to its console and player log.
		/// </summary>
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}
}
