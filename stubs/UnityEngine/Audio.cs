// Stand-in for Unity's audio: AudioClip read from a WAV header, AudioSource that logs what it plays, AudioMixer snapshots. No sound is made.
using System;
using System.Linq;

namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>
        /// Frees nothing and always returns true, while Unity unloads the clip's sample data.
        /// </summary>
        public bool UnloadAudioData() => true;
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            int channels = BitConverter.ToInt16(wav, 22), rate = BitConverter.ToInt32(wav, 24), bits = BitConverter.ToInt16(wav, 34);
            return new AudioClip { name = name, length = BitConverter.ToInt32(wav, 40) / (float)Math.Max(1, rate * channels * bits / 8) };
        }
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        float startedAt = -1f;
        /// <summary>
        /// Playback is inferred from the unscaled time since Play and from clip.length, while Unity
        /// reports the real playback state.
        /// </summary>
        public bool isPlaying => startedAt >= 0 && clip != null && (loop || Time.unscaledTime < startedAt + clip.length);
        public void Play()
        {
            if (clip == null) return;
            startedAt = Time.unscaledTime;
            Debug.Log($"Play {clip.name}");
        }
        public void Stop() => startedAt = -1f;
        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() => Stop();
    }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixer : Object
    {
        /// <summary>
        /// Only logs the snapshot with the largest weight, while Unity blends all the snapshots
        /// over timeToReach.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            var i = Array.IndexOf(weights, weights.Max());
            Debug.Log($"Mixer {name} to snapshot {snapshots[i]?.name}");
        }
    }
    public partial class AudioMixerSnapshot : Object
    {
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }
    public static partial class Analytics
    {
        /// <summary>
        /// Only logs the event and always returns Ok, while Unity sends the event.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, System.Collections.Generic.IDictionary<string, object> eventData = null)
        {
            Debug.Log($"Analytics {customEventName}" + (eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => $"{p.Key}={p.Value}"))));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine
{
    public static partial class RemoteSettings
    {
        /// <summary>
        /// The key is ignored, while Unity returns the value it fetched for that key.
        /// </summary>
        public static float GetFloat(string key, float defaultValue = 0f) => defaultValue;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name => Engine.SceneName(buildIndex);
    }
    public static partial class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCountInBuildSettings => Engine.SceneCount;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        public static void LoadScene(string sceneName) => LoadScene(Engine.SceneIndex(sceneName));
        internal static void ResetEvents() => sceneLoaded = null;
        internal static void RaiseLoaded(Scene s)
        {
            Debug.Log("Scene loaded " + s.name);
            if (sceneLoaded == null) return;
            foreach (Events.UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                try { h(s, LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
