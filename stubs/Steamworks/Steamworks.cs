// Stand-in for Steamworks.NET, the Steam client API the game signs in and keeps achievements
// with: Init always succeeds, stats and achievements are kept in memory, and a stats request is
// answered on the next frame through the registered Callback<UserStatsReceived_t> handlers.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        internal static bool initialized;

        public static bool Init()
        {
            initialized = true;
            return true;
        }
    }

    public static class SteamUserStats
    {
        private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        private static readonly HashSet<string> achievements = new HashSet<string>();

        /// <summary>The answer, a UserStatsReceived_t, comes on the next frame.</summary>
        public static bool RequestCurrentStats()
        {
            Callback<UserStatsReceived_t>.PostNextFrame(new UserStatsReceived_t());
            return true;
        }

        /// <summary>An unset stat reads 0.</summary>
        public static bool GetStat(string name, out int data)
        {
            stats.TryGetValue(name, out data);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            achievements.Add(name);
            return true;
        }

        public static bool StoreStats() => true;
    }

    public struct UserStatsReceived_t { }

    /// <summary>A handler for callbacks of type T; it stays registered for the rest of the run.</summary>
    public class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<Callback<T>> registered = new List<Callback<T>>();
        private static readonly List<T> pending = new List<T>();
        private readonly DispatchDelegate dispatch;

        private Callback(DispatchDelegate dispatch) { this.dispatch = dispatch; }

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            registered.Add(callback);
            return callback;
        }

        internal static void PostNextFrame(T param)
        {
            if (pending.Count == 0) EngineLoop.afterUpdate += Deliver;
            pending.Add(param);
        }

        private static void Deliver()
        {
            EngineLoop.afterUpdate -= Deliver;
            T[] due = pending.ToArray();
            pending.Clear();
            foreach (T param in due)
            {
                foreach (Callback<T> callback in registered.ToArray()) callback.dispatch(param);
            }
        }
    }
}
