// Stand-in for the Unity engine's cameras, renderers and assets (Camera with a perspective projection,
// Renderer, Material, Texture, Sprite, Light, LineRenderer, TextMesh, Font, ParticleSystem). Nothing is
// drawn; the values are kept for the code that reads them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;

        /// <summary>The first active, enabled camera tagged "MainCamera"; kept, as the engine keeps it, while it stays so.</summary>
        public static Camera main
        {
            get
            {
                if (sMain == null || !sMain.enabled || sMain.tag != "MainCamera" || !sMain.gameObject.activeInHierarchy)
                {
                    sMain = EngineLoop.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                        .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
                }
                return sMain;
            }
        }
        static Camera sMain;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;

        float HalfHeight(float distance) => orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float h = HalfHeight(local.z);
            if (Math.Abs(h) < 1e-8f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 v = WorldToViewportPoint(world);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            float h = HalfHeight(viewport.z);
            Vector3 local = new Vector3((viewport.x - 0.5f) * 2f * h * aspect, (viewport.y - 0.5f) * 2f * h, viewport.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ScreenToWorldPoint(Vector3 screen) =>
            ViewportToWorldPoint(new Vector3(screen.x / pixelWidth, screen.y / pixelHeight, screen.z));
        public Vector3 ScreenToViewportPoint(Vector3 screen) => new Vector3(screen.x / pixelWidth, screen.y / pixelHeight, screen.z);
        public Ray ViewportPointToRay(Vector3 viewport)
        {
            if (orthographic)
            {
                return new Ray(ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, nearClipPlane)), transform.forward);
            }
            // Unity starts this ray on the near clip plane; here it starts at the camera position.
            Vector3 near = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, 1f));
            return new Ray(transform.position, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 screen) => ViewportPointToRay(ScreenToViewportPoint(screen));
    }

    public class Texture : Object
    {
        public int width = 1;
        public int height = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
    }

    public class Shader : Object
    {
        /// <summary>
        /// This always returns a new shader with the given name. Unity returns null for a name it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
        Dictionary<string, object> mValues = new Dictionary<string, object>();

        public Material(Material source)
        {
            if (source != null)
            {
                // Unlike Unity's copy constructor, this does not copy mainTextureOffset or
                // mainTextureScale; the copy keeps the defaults.
                color = source.color;
                mainTexture = source.mainTexture;
                shader = source.shader;
                mValues = new Dictionary<string, object>(source.mValues);
            }
        }
        public Material(Shader shader) { this.shader = shader; }

        public void SetFloat(string property, float f) { mValues[property] = f; }
        public float GetFloat(string property) => mValues.TryGetValue(property, out object v) ? (float)v : 0f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        [NonSerialized] Material mMaterial;
        public Material sharedMaterial;

        public Material material
        {
            get
            {
                if (mMaterial == null)
                {
                    mMaterial = new Material(sharedMaterial);
                }
                return mMaterial;
            }
            set { mMaterial = value; }
        }
        /// <summary>
        /// These bounds are a box the size of the object's lossy scale at its position, not the
        /// mesh-based bounds that Unity gives.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] Positions = new Vector3[0];
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;

        public int positionCount { get { return Positions.Length; } set { Array.Resize(ref Positions, value); } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 p) { Positions[index] = p; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public enum LightType { Spot, Directional, Point }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float range = 10f;
        public LightType type = LightType.Directional;
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component
    {
        string mText = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public TextAnchor anchor;

        public string text
        {
            get { return mText; }
            set
            {
                if (value != mText)
                {
                    mText = value;
                    // Passing the new text to Screen.Show is a stub side effect that Unity's
                    // TextMesh does not have.
                    Screen.Show(gameObject, value);
                }
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        public bool loop = true;
        public float duration = 1f;
        public Color startColor = Color.white;
        [NonSerialized] bool mPlaying;
        [NonSerialized] bool mPaused;
        [NonSerialized] float mTime;

        public bool isPlaying => mPlaying && !mPaused;
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => mPlaying;
        public float time => mTime;

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            if (!mPlaying)
            {
                mTime = 0f;
            }
            mPlaying = true;
            mPaused = false;
            if (withChildren)
            {
                ForChildren(p => p.Play(false));
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            mPlaying = false;
            mPaused = false;
            if (withChildren)
            {
                ForChildren(p => p.Stop(false));
            }
        }
        /// <summary>
        /// Pause affects only this system, whereas Unity's Pause pauses child systems by default.
        /// </summary>
        public void Pause() { mPaused = true; }
        // No particles are kept: a system is alive while it plays.
        public void Clear() { }
        public void Clear(bool withChildren) { }

        void ForChildren(Action<ParticleSystem> action)
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (p != this)
                {
                    action(p);
                }
            }
        }

        internal override void Tick(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            mTime += deltaTime;
            if (mTime >= duration && !loop)
            {
                mPlaying = false;
            }
        }
    }
}
