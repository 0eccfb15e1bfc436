// Stand-in for the Unity engine (not the engine): the built-in components and assets that src/
// uses, with only the members that src/ and the start call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public Vector2 linearVelocity;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    /// <summary>A box centred on its object's position.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) => collider = other;

        /// <summary>The other object's collider.</summary>
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds.</summary>
        public float length;
    }

    /// <summary>Plays its clip in unscaled time: it stops when the clip's length has gone by, with time back at 0.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        private float startedAt = float.NaN;

        public void Play() => startedAt = Time.unscaledTime;
        public bool isPlaying => clip is not null && Time.unscaledTime - startedAt < clip.length;
        public float time => isPlaying ? Time.unscaledTime - startedAt : 0f;
    }

    /// <summary>Keeps its parameters so they can be read; a trigger stays set.</summary>
    public class Animator : Component
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Camera : Component
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c is not null);
    }

    public class Canvas : Component { }

    public class Sprite : Object { }

    public class Texture2D : Object { }
}
