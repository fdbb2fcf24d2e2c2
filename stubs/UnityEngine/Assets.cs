/*
 * Stand-in for the Unity engine (see Object.cs): assets and the built-in components that the
 * scripts touch. Nothing is drawn and nothing moves by physics; they only hold their values.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// Rect and pivot are ignored here, unlike Unity, which uses them for the sprite's area and
        /// pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Renderer : Component
    {
        Material shared;
        public Material material => shared ?? (shared = new Material());
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider { }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }
}
