// Stand-in for the Unity engine: renderers, materials, textures, sprites, lights, canvas, GUI and gizmos (data holders, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum TextAnchor
    {
        UpperLeft = 0
    }

    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Hidden = 3
    }

    public enum FullScreenMovieScalingMode
    {
        None = 0,
        AspectFill = 2
    }

    public class Renderer : Component
    {
        private Material _material;
        [NonSerialized]
        private bool _ownsMaterial;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // As in Unity, reading material gives this renderer its own copy of the assigned one.
        public Material material
        {
            get
            {
                if (!_ownsMaterial)
                {
                    _material = _material == null ? new Material() : new Material(_material);
                    _ownsMaterial = true;
                }
                return _material;
            }
            set
            {
                _material = value;
                _ownsMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _offsets = new Dictionary<string, Vector2>(source._offsets);
        }

        public void SetColor(string name, Color value) => _colors[name] = value;
        public Color GetColor(string name) => _colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out float f) ? f : 0f;
        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// format and mipmap are ignored in this stub, whereas in Unity they choose the pixel
        /// format and whether mipmaps are made.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// rect and pivot are ignored in this stub, unlike Unity, where they set the sprite's area
        /// of the texture and its pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture?.name };
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUI
    {
        public static string LastLabel;

        /// <summary>
        /// Draws nothing in this stub and only keeps the text in LastLabel, whereas Unity draws the
        /// label during OnGUI.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            LastLabel = text;
        }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public class Handheld
    {
        /// <summary>
        /// Plays nothing and always returns true in this stub.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            return true;
        }
    }
}
