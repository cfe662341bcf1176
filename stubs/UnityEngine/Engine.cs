// Stand-in for the rest of the Unity engine that src/ calls: rendering, audio, physics, input, time and application
// members, UnityEngine.UI's Slider and the inspector attributes. Devices (screen, speakers, cursor) do nothing here.
using System;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; }
        public float pitch { get; set; }

        /// <summary>A device: there is no speaker to play on.</summary>
        public void Play()
        {
        }
    }

    public class Camera : Component
    {
        public static Camera main =>
            GameObject.all.FirstOrDefault(g => g.activeInHierarchy && g.tag == "MainCamera")?.GetComponent<Camera>();

        /// <summary>Screen units are world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// As called, with a zero direction: the box collider under the point on an active object that is not on the
        /// "Ignore Raycast" layer, nearest the camera (lowest z).
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
        {
            collider = GameObject.all.Where(g => g.activeInHierarchy && g.layer != LayerMask.NameToLayer("Ignore Raycast"))
                .Select(g => g.GetComponent<BoxCollider2D>())
                .Where(c => c != null && MathF.Abs(origin.x - c.transform.position.x) <= c.size.x / 2 &&
                            MathF.Abs(origin.y - c.transform.position.y) <= c.size.y / 2)
                .OrderBy(c => c.transform.position.z).FirstOrDefault()
        };
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) =>
            layerName switch { "Default" => 0, "Ignore Raycast" => 2, _ => -1 };
    }

    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>Each button or key is down for the one frame that the host sets.</summary>
    public static class Input
    {
        internal static bool mouseDown, mouseUp;
        internal static KeyCode? keyDown;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        public static bool GetKeyDown(KeyCode key) => keyDown == key;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public static class Cursor
    {
        /// <summary>A device: there is no pointer to draw.</summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        internal static bool quitRequested;

        public static string version { get; internal set; }

        /// <summary>Ends the player loop once the current frame is done.</summary>
        public static void Quit() => quitRequested = true;
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value { get; set; }
    }
}

// src/ names these namespaces without using their types; each holds one type of the engine's so that it exists.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
