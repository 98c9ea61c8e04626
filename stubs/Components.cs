// Stand-ins for the Unity engine's renderers, sound and particles, with no device or renderer
// behind them: they hold what the scripts set. A ParticleSystem is alive for its duration after its
// object was activated. Sprite and AudioClip are named blank placeholders.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        /// <summary>Nothing audible: there is no sound device here.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        float startTime;

        internal override void Activated() { startTime = Time.time; }

        public bool IsAlive(bool withChildren) { return gameObject.activeInHierarchy && Time.time - startTime < duration; }
    }

    /// <summary>Stand-in for the leaderboard service: records each score against its board.</summary>
    public static class Social
    {
        public static readonly System.Collections.Generic.Dictionary<string, long> reportedScores = new System.Collections.Generic.Dictionary<string, long>();

        public static void ReportScore(long score, string board, System.Action<bool> callback)
        {
            reportedScores[board] = score;
            callback(true);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
