using UnityEngine;

namespace HeistGame
{
    /// <summary>
    /// Holds the player's experience points; kept across scene loads and stored in PlayerPrefs.
    /// </summary>
    public class EXPManager : MonoBehaviour
    {
        public static EXPManager instance;
        public int XP;

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            XP = PlayerPrefs.GetInt("XP", 0);
        }

        public void AddXP(int amount)
        {
            XP += amount;
        }

        public void SaveXPManager()
        {
            PlayerPrefs.SetInt("XP", XP);
            PlayerPrefs.Save();
        }
    }
}
