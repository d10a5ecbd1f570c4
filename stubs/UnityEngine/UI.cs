// Stand-in for the Unity engine (plain): rendering, sound, animation and UI keep what they are given.
using System;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        [NonSerialized] Material mat;
        [NonSerialized] internal bool vis;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material material { get => mat ??= new Material(); set => mat = value; }
    }
    public class SpriteRenderer : Renderer { public Sprite sprite; }
    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }
    public class Material : Object { public Vector2 mainTextureOffset, mainTextureScale = Vector2.one; }
    /// <summary>
    /// Keeps only the texture's name and ignores rect and pivot, unlike Unity.
    /// </summary>
    public class Sprite : Object { public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { name = texture.name }; }
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => PlayOneShot(clip);
        /// <summary>
        /// Prints the clip's name instead of playing sound, as Unity does.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("[sound] " + clip.name);
    }
    public class Animator : Behaviour
    {
        public string state, trigger;
        public void Play(string stateName) => state = stateName;
        public void SetTrigger(string name) => trigger = name;
    }
    public class CanvasGroup : Component { public float alpha = 1; }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }
    public class Image : Behaviour { public Sprite sprite; public float fillAmount = 1; }
    public class Button : Behaviour { public Image image; }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new();
        public bool pointerOverGameObject;
        /// <summary>
        /// Returns a field the tests set, where Unity tests the pointer against the UI.
        /// </summary>
        public bool IsPointerOverGameObject() => pointerOverGameObject;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
