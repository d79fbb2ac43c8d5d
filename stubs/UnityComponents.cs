// Stand-in for the Unity engine's built-in components (UnityEngine): camera, rigidbody, colliders
// and contacts, renderers and materials, text mesh, particles, animator, audio (a speaker stand-in
// that prints what it plays) and Social. They keep their values; nothing is drawn, simulated or
// heard. No registry serves the Unity engine.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public Color backgroundColor;

        /// <summary>A pinhole camera at its transform, fieldOfView being the vertical angle.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float aspect = (float)Screen.width / Screen.height;
            var dir = new Vector3((2 * pos.x / Screen.width - 1) * tan * aspect, (2 * pos.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    /// <summary>Keeps its velocity; no motion is simulated.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        /// <summary>Mass 1, over one fixed step.</summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force * Time.fixedDeltaTime;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Collision
    {
        public Transform transform;
        public GameObject gameObject;
        public Vector3 relativeVelocity;
    }

    public class Material
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public void SetColor(string name, Color value) => properties[name] = value;
        public Color GetColor(string name) => properties.TryGetValue(name, out var v) ? (Color)v : default;
        public void SetVector(string name, Vector4 value) => properties[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material { get; } = new Material();
    }

    public static class RenderSettings
    {
        public static Color fogColor;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class ParticleSystem : Component
    {
        public bool emitting;

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>Writes through to its system, as Unity's modules do.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled
            {
                get => system.emitting;
                set => system.emitting = value;
            }
        }
    }

    /// <summary>The legacy emitter: counts the particles it has emitted.</summary>
    public class ParticleEmitter : Component
    {
        public int particleCount { get; private set; }
        public void Emit() => particleCount++;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public string state { get; private set; }

        public void Play(string stateName) => state = stateName;
        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out var v) ? v : 0;
    }

    public class AudioClip : Object
    {
        int samples, frequency;

        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>
    /// A speaker stand-in: Play prints the clip and its volume. It plays until Stop, or, when not
    /// looping, until its clip's length over its pitch has passed in game time.
    /// </summary>
    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, playOnAwake = true;
        public AudioRolloffMode rolloffMode;

        public bool isPlaying => playing && (loop || Time.time < startTime + clip.length / pitch);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
            Console.WriteLine("[speaker] play " + clip.name + " at volume " + volume.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
        }

        public void Stop() => playing = false;
    }

    /// <summary>Goes to the platform that was made active, as Unity's Social does.</summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}
