// Stand-in for the engine types that the mod uses (namespace UnityEngine) and NGUI's sprite types.
// Not the engine: plain maths and data holders written from the mod's calls.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public Vector2 normalized => magnitude > 0f ? this * (1f / magnitude) : this;
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

		// Degrees between the two directions, 0 to 180.
		public static float Angle(Vector2 from, Vector2 to)
		{
			float lengths = from.magnitude * to.magnitude;
			return lengths == 0f ? 0f : (float)(Math.Acos(Mathf.Clamp((from.x * to.x + from.y * to.y) / lengths, -1f, 1f)) * 180.0 / Math.PI);
		}

		// Positive when to lies counter-clockwise of from.
		public static float SignedAngle(Vector2 from, Vector2 to) => from.x * to.y - from.y * to.x < 0f ? -Angle(from, to) : Angle(from, to);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1f, 0f, 0f);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f);
		public static Color clear => new Color(0f, 0f, 0f, 0f);
		public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);
		public static Color Lerp(Color from, Color to, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

		// Rises from 0 to length and falls back to 0 as t grows.
		public static float PingPong(float t, float length) => length - Math.Abs(t % (2f * length) - length);
	}

	// The clock of the current frame; the host or a test sets it.
	public static class Time
	{
		public static float time, deltaTime;
	}

	public class Transform
	{
		public Vector3 localPosition;
		// Degrees; y is the heading, 0 facing +z and 90 facing +x.
		public Vector3 eulerAngles;
		public Vector3 forward => new Vector3((float)Math.Sin(eulerAngles.y * Math.PI / 180.0), 0f, (float)Math.Cos(eulerAngles.y * Math.PI / 180.0));
	}

	public class Camera
	{
		public Transform transform = new Transform();
	}

	public class Display
	{
		public static Display main = new Display();
		public int renderingWidth = 1920, renderingHeight = 1080;
	}
}

public class UIBasicSprite
{
	public enum Flip { Nothing }
}

public class UIAtlas
{
	public string name;
}

// A sprite keeps what is set on it.
public class UISprite : UIBasicSprite
{
	public int depth, width, height;
	public UIAtlas atlas;
	public string spriteName;
	public UnityEngine.Color color;
	public Flip flip;
	public UnityEngine.Transform transform = new UnityEngine.Transform();
	public void SetDimensions(int _width, int _height) { width = _width; height = _height; }
}
