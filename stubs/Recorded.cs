// Stand-in for the engine parts that only record what the scripts ask of them (animation, audio,
// lights, cameras, renderers, settings, scenes, logging), for the host's part and tests to read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Animator : Behaviour
    {
        public string currentState;
        /// <summary>
        /// Only records the state name, where Unity's Animator would start playing that state.
        /// </summary>
        public void Play(string stateName) => currentState = stateName;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool isPlaying;
        public List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
            isPlaying = true;
        }

        public void Stop() => isPlaying = false;
    }

    public class Light : Behaviour { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; mainTextureOffset = source.mainTextureOffset; floats = new Dictionary<string, float>(source.floats); }
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool instanced;

        // The first use makes this renderer's own copy of its material.
        public Material material
        {
            get
            {
                if (!instanced) { sharedMaterial = sharedMaterial is null ? new Material("Default") : new Material(sharedMaterial); instanced = true; }
                return sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // Evaluated by straight lines between its keys.
    public class AnimationCurve
    {
        readonly Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public static class Application
    {
        public static bool quitCalled;
        /// <summary>
        /// Only sets a flag the tests can read, where Unity's Application.Quit shuts the player
        /// down.
        /// </summary>
        public static void Quit() => quitCalled = true;
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; } = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this static dictionary for the life of the process, unlike Unity's
        /// PlayerPrefs, which keeps them on disk between runs.
        /// </summary>
        static readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public static float GetFloat(string key, float defaultValue) => floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => floats[key] = value;
        public static void DeleteAll() => floats.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        /// <summary>
        /// Prints the type, the message and only the first stack-trace line to standard error,
        /// where Unity logs the whole exception to its console.
        /// </summary>
        public static void LogException(Exception exception) =>
            Console.Error.WriteLine(exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n')[0].Trim());
    }

    // Draws nothing.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed;
        public AudioMixer(params string[] exposedParameters) { exposed = exposedParameters.ToDictionary(p => p, p => 0f); }

        // True only for a parameter the mixer exposes.
        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The name or build index of the last scene asked for.</summary>
        public static object lastLoaded;
        /// <summary>
        /// Both overloads only record the request in lastLoaded, where Unity's SceneManager would
        /// load the scene and replace the current one.
        /// </summary>
        public static void LoadScene(string sceneName) => lastLoaded = sceneName;
        public static void LoadScene(int sceneBuildIndex) => lastLoaded = sceneBuildIndex;
    }
}
