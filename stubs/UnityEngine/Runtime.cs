// A plain stand-in for the Unity engine: time, input, the camera, logging, sound, animation, gizmos
// and the attributes that scripts use. Input.Click and Input.Press are the host's side of input.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static float time;
    }

    public enum KeyCode { None = 0, Tab = 9 }

    public static class Input
    {
        static bool mouseDown;
        static KeyCode? keyDown;

        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => keyDown == key;

        /// <summary>A left click at that screen pixel, for the next frame.</summary>
        public static void Click(Vector3 position)
        {
            mousePosition = position;
            mouseDown = true;
        }

        /// <summary>A key press, for the next frame.</summary>
        public static void Press(KeyCode key) => keyDown = key;

        internal static void Clear()
        {
            mouseDown = false;
            keyDown = null;
        }
    }

    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// Any Camera found serves here, unlike Unity, which returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        /// <summary>A perspective ray from the camera through that pixel, counted from the bottom left.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var forward = transform.forward;
            var right = Vector3.Cross(Vector3.up, forward).normalized;
            var up = Vector3.Cross(forward, right);
            // Ray directions are built from world up rather than the camera's own up, so a rolled
            // camera gets different rays than in Unity.
            var tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            var x = (pos.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height;
            var y = (pos.y / Screen.height * 2 - 1) * tan;
            return new Ray(transform.position, forward + right * x + up * y);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
        /// <summary>
        /// Draws nothing in this stub, while Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting here; Unity also closes the player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float spatialBlend;

        public void Play() => Debug.Log("sound: " + clip.name);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("sound: " + clip.name);
    }

    public class Animator : Behaviour
    {
        bool playing;

        /// <summary>
        /// The trigger name is ignored, so any name starts the one-frame animation, unlike Unity,
        /// which sets only that named parameter.
        /// </summary>
        public void SetTrigger(string name) => playing = true;

        // The animation lasts a frame; its end event calls OnAnimationEnd on the object's scripts.
        void Update()
        {
            if (!playing)
                return;
            playing = false;
            gameObject.SendMessage("OnAnimationEnd");
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size) => Debug.Log($"gizmo: cube at {center} size {size} {color}");
        public static void DrawWireCube(Vector3 center, Vector3 size) => Debug.Log($"gizmo: wire cube at {center} size {size} {color}");
    }

    public class Sprite : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }
}
