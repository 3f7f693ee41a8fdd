using UnityEngine;

namespace HeistGame
{
    /// <summary>
    /// Where the game's managers register themselves.
    /// </summary>
    public static class mManagers
    {
        public static HeadshotManager mHeadshotManager;
    }

    /// <summary>
    /// Counts the headshots of the current mission; kept across scene loads.
    /// </summary>
    public class HeadshotManager : MonoBehaviour
    {
        public int headCount;

        void Awake()
        {
            mManagers.mHeadshotManager = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
