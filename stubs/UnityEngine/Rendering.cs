// Stands in for the Unity engine's rendering: sprites, renderers, materials, line renderers, particle
// systems, the camera and its view, the screen, immediate-mode GUI (recorded as text) and textures.
// Nothing is drawn; missing art is a blank placeholder sprite of a given size.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    // An image asset; here only a name and a size in world units.
    public class Sprite : Object
    {
        private float m_Width;
        private float m_Height;

        private Sprite()
        {
        }

        // A blank placeholder sprite (the stand-in's factory; Unity makes sprites from textures).
        public static Sprite Create(string name, float width, float height)
        {
            Sprite sprite = new Sprite();
            sprite.name = name;
            sprite.m_Width = width;
            sprite.m_Height = height;
            return sprite;
        }

        public Vector2 size { get { return new Vector2(m_Width, m_Height); } }
    }

    public class Material : Object
    {
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float value;
            return m_Floats.TryGetValue(propertyName, out value) ? value : 0f;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private bool m_CastShadows = true;
        [SerializeField] private bool m_ReceiveShadows = true;
        // Reading materials gives this renderer its own copies once, as Unity does.
        [NonSerialized] private bool m_MaterialsInstanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public bool castShadows { get { return m_CastShadows; } set { m_CastShadows = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }

        public Material[] materials
        {
            get
            {
                if (m_Materials == null)
                {
                    m_Materials = new Material[0];
                }
                if (!m_MaterialsInstanced)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                    {
                        if (m_Materials[i] != null)
                        {
                            Material instance = new Material(m_Materials[i]);
                            instance.name = m_Materials[i].name + " (Instance)";
                            m_Materials[i] = instance;
                        }
                    }
                    m_MaterialsInstanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_MaterialsInstanced = false;
            }
        }

        public Material material
        {
            get
            {
                Material[] all = materials;
                return all.Length > 0 ? all[0] : null;
            }
            set
            {
                if (m_Materials == null || m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        // The world-space box the renderer covers.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        // Position ± sprite size × |world scale| / 2 (a missing sprite covers just the position).
        public override Bounds bounds
        {
            get
            {
                Vector2 size = m_Sprite != null ? m_Sprite.size : new Vector2(0f, 0f);
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position,
                    new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), 0f));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        // World-space points of the line; a new line has two, both at the origin.
        [SerializeField] private Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (m_Positions == null || m_Positions.Length < 2)
            {
                m_Positions = new Vector3[2];
            }
            if (index < 0 || index >= m_Positions.Length)
            {
                throw new IndexOutOfRangeException("LineRenderer.SetPosition: index " + index + " out of bounds");
            }
            m_Positions[index] = position;
        }

        // The stand-in's view of the points, for the host.
        public Vector3[] positions
        {
            get { return m_Positions == null ? new Vector3[2] : (Vector3[])m_Positions.Clone(); }
        }

        public override Bounds bounds
        {
            get
            {
                Vector3[] points = positions;
                Vector3 min = points[0];
                Vector3 max = points[0];
                foreach (Vector3 p in points)
                {
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    // The renderer that comes with every particle system.
    public class ParticleSystemRenderer : Renderer
    {
    }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        // The Renderer on the particle system's object (one is added if missing).
        public new Renderer renderer
        {
            get
            {
                Renderer r = GetComponent<Renderer>();
                if (r == null)
                {
                    r = gameObject.AddComponent<ParticleSystemRenderer>();
                }
                return r;
            }
        }
    }

    // An orthographic camera looking at its position; it sees position ± (orthographicSize × aspect,
    // orthographicSize) on a screen of Screen.width × Screen.height pixels.
    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        // The renderers that were in the main camera's view at the last check.
        private static HashSet<Renderer> s_Visible = new HashSet<Renderer>();

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera on an active object tagged "MainCamera", or null.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Host.Live<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // Pixels from the bottom-left corner of the screen; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = m_OrthographicSize;
            float halfWidth = m_OrthographicSize * aspect;
            float x = (position.x - (eye.x - halfWidth)) / (2f * halfWidth) * Screen.width;
            float y = (position.y - (eye.y - halfHeight)) / (2f * halfHeight) * Screen.height;
            return new Vector3(x, y, position.z - eye.z);
        }

        // Called by the host once a frame after Update, before OnGUI: a renderer whose bounds come
        // into the main camera's view gets OnBecameVisible, one that leaves it (or is disabled or
        // deactivated) OnBecameInvisible. Renderers start as not visible.
        internal static void UpdateVisibility()
        {
            Camera camera = main;
            Vector3 viewMin = new Vector3(0f, 0f, 0f);
            Vector3 viewMax = new Vector3(0f, 0f, 0f);
            if (camera != null)
            {
                Vector3 eye = camera.transform.position;
                Vector3 half = new Vector3(camera.orthographicSize * camera.aspect, camera.orthographicSize, 0f);
                viewMin = eye - half;
                viewMax = eye + half;
            }

            HashSet<Renderer> live = new HashSet<Renderer>();
            foreach (Renderer r in Host.Live<Renderer>())
            {
                if (r == null)
                {
                    continue;
                }
                live.Add(r);
                bool now = false;
                if (camera != null && r.enabled)
                {
                    Bounds b = r.bounds;
                    Vector3 min = b.min;
                    Vector3 max = b.max;
                    now = min.x <= viewMax.x && max.x >= viewMin.x && min.y <= viewMax.y && max.y >= viewMin.y;
                }
                bool was = s_Visible.Contains(r);
                if (now && !was)
                {
                    s_Visible.Add(r);
                    Host.SendToScripts(r.gameObject, "OnBecameVisible", null);
                }
                else if (!now && was)
                {
                    s_Visible.Remove(r);
                    Host.SendToScripts(r.gameObject, "OnBecameInvisible", null);
                }
            }

            // Renderers that were visible but are no longer live: deactivated ones are told they
            // left the view; destroyed ones are just forgotten.
            foreach (Renderer r in new List<Renderer>(s_Visible))
            {
                if (live.Contains(r))
                {
                    continue;
                }
                s_Visible.Remove(r);
                if (r != null)
                {
                    Host.SendToScripts(r.gameObject, "OnBecameInvisible", null);
                }
            }
        }
    }

    // A fixed 1280 × 720 screen.
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    // Immediate-mode GUI: each Label or DrawTexture adds one line to Host.GuiLabels.
    public static class GUI
    {
        private static Color s_Color = Color.white;

        public static int depth { get; set; }

        public static Color color { get { return s_Color; } set { s_Color = value; } }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Host.GuiLabels.Add(string.Format(CultureInfo.InvariantCulture, "label \"{0}\" at ({1:0.#}, {2:0.#})",
                text, position.x, position.y));
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            string line = string.Format(CultureInfo.InvariantCulture, "texture {0} at ({1:0.#}, {2:0.#})",
                image == null ? "null" : image.DisplayName(), position.x, position.y);
            if (s_Color.a < 1f)
            {
                line += string.Format(CultureInfo.InvariantCulture, " alpha {0:0.##}", s_Color.a);
            }
            Host.GuiLabels.Add(line);
        }
    }

    [Serializable]
    public class GUIStyleState
    {
        [SerializeField] private Color m_TextColor = Color.black;

        public Color textColor { get { return m_TextColor; } set { m_TextColor = value; } }
    }

    [Serializable]
    public class GUIStyle
    {
        [SerializeField] private string m_Name = "";
        [SerializeField] private GUIStyleState m_Normal = new GUIStyleState();
        [SerializeField] private RectOffset m_Padding = new RectOffset();
        [SerializeField] private int m_FontSize;
        [SerializeField] private FontStyle m_FontStyle;
        [SerializeField] private TextAnchor m_Alignment;

        public string name { get { return m_Name; } set { m_Name = value; } }
        public GUIStyleState normal { get { return m_Normal; } set { m_Normal = value; } }
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }

        // A fixed-width guess: each character 0.6 × fontSize wide, a line 1.2 × fontSize high.
        public Vector2 CalcSize(GUIContent content)
        {
            int chars = content == null || content.text == null ? 0 : content.text.Length;
            return new Vector2(chars * m_FontSize * 0.6f, m_FontSize * 1.2f);
        }
    }

    public class GUIContent
    {
        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }

        // How GUI lines name the texture: its name, or its type and size when unnamed.
        internal string DisplayName()
        {
            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }
            return GetType().Name + "(" + m_Width + "x" + m_Height + ")";
        }
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < m_Width && y >= 0 && y < m_Height)
            {
                m_Pixels[y * m_Width + x] = color;
            }
        }

        public void Apply()
        {
        }
    }
}
