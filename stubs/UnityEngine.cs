// Stand-in for Unity's engine: only what src/ and the example call.
namespace UnityEngine;

public class MonoBehaviour { public Transform transform { get; } = new(); }

public class Transform {
    public Vector3 position, localScale = new(1, 1, 1);

    public void Translate(Vector3 v) => position = new(position.x + v.x, position.y + v.y, position.z + v.z);
}

public record struct Vector2(float x, float y) {
    public static Vector2 up => new(0, 1);
    public static Vector2 down => new(0, -1);
    public static Vector2 left => new(-1, 0);
    public static Vector2 right => new(1, 0);
    /// <summary>
    /// A zero vector gives NaN components here, whereas Unity returns a zero vector when the length
    /// is tiny.
    /// </summary>
    public Vector2 normalized => this * (1 / System.MathF.Sqrt(x * x + y * y));

    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
        t = System.Math.Clamp(t, 0, 1);
        return new(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
    }

    public static Vector2 operator *(Vector2 v, float f) => new(v.x * f, v.y * f);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
}

public record struct Vector3(float x, float y, float z);

public static class Time { public static float deltaTime; }

public static class Random {
    private static readonly System.Random generator = new();
    public static int Range(int min, int max) => generator.Next(min, max);
}

public static class Debug { public static void LogWarning(object message) => System.Console.WriteLine(message); }
