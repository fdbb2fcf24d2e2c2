/*
 * Stand-in for the Unity engine (see Object.cs): coroutines, downloads, scenes, settings, time,
 * input, camera and physics. WWW makes a real HTTP GET; PlayerPrefs are kept in a file; the
 * camera fills the screen; Physics.Raycast finds nothing, since there is no physics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal bool done;

        /// <summary>
        /// A yielded Coroutine counts as ready at once here, unlike Unity, which resumes only after
        /// that coroutine ends.
        /// </summary>
        internal bool Ready() => routine.Current switch
        {
            WWW www => www.isDone,
            WaitForSeconds wait => Time.time >= wait.until,
            _ => true,
        };

        internal void Step()
        {
            try { done |= !routine.MoveNext(); }
            catch (Exception e)
            {
                done = true;
                Host.LogException(e);
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float until;
        public WaitForSeconds(float seconds) => until = Time.time + seconds;
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task download;
        byte[] bytes;

        public WWW(string url)
        {
            download = Get(url);
            Host.downloads.Add(this);
        }

        async Task Get(string url)
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync(url);
                bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
        }

        public bool isDone => download.IsCompleted;
        public string error { get; private set; }
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

        // A texture of the PNG's size, read from its header; null when the answer is no PNG.
        public Texture2D texture => bytes != null && bytes.Length > 24 && Encoding.ASCII.GetString(bytes, 1, 3) == "PNG"
            ? new Texture2D(BigEndian(16), BigEndian(20)) : null;

        int BigEndian(int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];

        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }

    public static class Application
    {
        public static int loadedLevel => Host.level;
        public static string loadedLevelName => Host.level < 0 ? "" : Host.scenes[Host.level].name;

        // The scene is loaded at the next frame.
        public static void LoadLevel(int index) => Host.pendingLevel = index;
        public static void LoadLevel(string name) => Host.pendingLevel = Host.scenes.FindIndex(s => s.name == name);

        public static void Quit()
        {
            Host.Say("Application.Quit");
            Host.quit = true;
        }

        /// <summary>
        /// Only logged, unlike Unity, which opens the address in a browser.
        /// </summary>
        public static void OpenURL(string url) => Host.Say("Application.OpenURL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Say(message?.ToString());
    }

    public static class Resources
    {
        /// <summary>
        /// Does nothing, unlike Unity, which frees assets that nothing references.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class Time
    {
        /// <summary>
        /// Advances a fixed 1/30 second per frame, not with real time as in Unity.
        /// </summary>
        public static float time => Host.time;
        public static float deltaTime => Host.frameTime;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        /// <summary>
        /// The mouse is always at zero and no button is ever down, unlike Unity, which reports the
        /// real mouse.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> Read() => File.Exists(Host.prefsFile)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Host.prefsFile))
            : new Dictionary<string, string>();

        static void Write(Dictionary<string, string> prefs)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Host.prefsFile)));
            File.WriteAllText(Host.prefsFile, JsonSerializer.Serialize(prefs));
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static string GetString(string key) => Read().TryGetValue(key, out string value) ? value : "";

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            Write(prefs);
        }

        public static void DeleteKey(string key)
        {
            Dictionary<string, string> prefs = Read();
            prefs.Remove(key);
            Write(prefs);
        }
    }

    public sealed class Camera
    {
        public static Camera main { get; } = new Camera();
        public float aspect = 9f / 16f;
        /// <summary>
        /// The ray goes straight along z from the screen point, unlike Unity's, which is cast
        /// through the camera's projection.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(position, new Vector3(0f, 0f, 1f));
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider => null;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            return false;
        }
    }
}
