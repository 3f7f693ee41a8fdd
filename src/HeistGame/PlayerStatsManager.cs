/*
 * Keeps the heist attempt, completion and fail counts in one PlayerStats object, held by a
 * component that registers itself as the static instance and survives scene loads.
 */
using UnityEngine;

namespace HeistGame
{
    [System.Serializable]
    public class PlayerStats
    {
        public int heistAttempts;
        public int heistCompletes;
        public int heistFails;
    }

    /// <summary>
    /// Counts the player's heists; kept across scene loads.
    /// </summary>
    public class PlayerStatsManager : MonoBehaviour
    {
        public static PlayerStatsManager instance;
        public PlayerStats playerStats = new PlayerStats();

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
