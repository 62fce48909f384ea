// Stand-in for the Unity engine's static services (Time, Screen, Application, PlayerPrefs,
// JsonUtility, Social) and its inspector attributes. Social keeps reported scores per leaderboard
// and records which of its screens were shown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen {
        /// <summary>
        /// Fixed values with public setters here; in Unity these are read-only and report the
        /// actual screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Application {
        public static int targetFrameRate { get; set; } = -1;
        public static string openedURL { get; private set; }

        public static void OpenURL(string url) { openedURL = url; }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class JsonUtility {
        /// <summary>
        /// System.Text.Json with fields included writes public fields and public properties but
        /// skips private [SerializeField] fields. Unity's JsonUtility writes those private fields
        /// and ignores properties.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public static class Social {
        static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
        public static readonly List<string> shown = new List<string>();

        public static void ReportScore(long score, string board, Action<bool> callback) {
            if (!scores.ContainsKey(board)) scores[board] = new List<long>();
            scores[board].Add(score);
            if (callback != null) callback(true);
        }

        public static IEnumerable<long> Scores(string board) {
            return scores.TryGetValue(board, out List<long> list) ? list.OrderByDescending(s => s) : Enumerable.Empty<long>();
        }

        public static void ShowAchievementsUI() { shown.Add("achievements"); }

        // Every leaderboard with its scores, best first.
        public static void ShowLeaderboardUI() {
            shown.Add("leaderboards: " + string.Join("; ", scores.Keys.Select(b => b + " " + string.Join(", ", Scores(b)))));
        }

        internal static void Clear() {
            scores.Clear();
            shown.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class CreateAssetMenuAttribute : Attribute {
        public string fileName, menuName;
    }

    public class AddComponentMenu : Attribute {
        public AddComponentMenu(string menuName, int order) { }
    }
}
