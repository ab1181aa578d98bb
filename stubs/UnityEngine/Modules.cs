// Stands in for the Unity engine's event, UI, scene, analytics and image-effect parts: only what the game's
// scripts and the player call.

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position, delta;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float current;
        public float value { get => current; set => current = Mathf.Clamp01(value); }
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>There are no scene files: the player registers, by name, the code that builds each scene.</summary>
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> scenes = new();
        public static string activeScene { get; private set; }
        static AsyncOperation pending;

        public static void LoadScene(string sceneName) => pending = new AsyncOperation { sceneName = sceneName };

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return pending;
        }

        /// <summary>Done at the start of a frame: the old scene is dropped and the new one built.</summary>
        public static void LoadPending()
        {
            if (pending == null || !pending.allowSceneActivation) return;
            EngineLoop.Unload();
            activeScene = pending.sceneName;
            pending = null;
            scenes[activeScene]();
        }
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>Stands in for the analytics service: prints each event instead of sending it.</summary>
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Console.WriteLine($"Analytics {customEventName} " + string.Join(" ", eventData.Select(p => $"{p.Key}={p.Value}")));
    }
}

namespace UnityStandardAssets.ImageEffects
{
    using UnityEngine;

    public class MotionBlur : Behaviour { }
    public class Fisheye : Behaviour { }
    public class VignetteAndChromaticAberration : Behaviour { }
    public class NoiseAndScratches : Behaviour { }
    public class Bloom : Behaviour { }
    public class Antialiasing : Behaviour { }
}
