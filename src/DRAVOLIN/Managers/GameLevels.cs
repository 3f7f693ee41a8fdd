/*
 * Deactivates every mission object in Missions, then activates only the one at index
 * GameConstants.LEVELNO and keeps it as currentLevel. In TestMode inside the editor, CurrentLevel
 * replaces LEVELNO first. PlayerDead forwards a death to that level.
 */
using CoverShooter;
using UnityEngine;
using HeistGame;

namespace DRAVOLIN.Managers
{
    public class GameLevels : MonoBehaviour
    {
        public int CurrentLevel;
        public Level[] Missions;
        public bool TestMode;
        private Level currentLevel;
        private void Awake()
        {
            for(int i = 0; i < Missions.Length;i++)
                Missions[i].gameObject.SetActive(false);

            if(TestMode)
            {
                // The override applies only on editor platforms, so TestMode has no effect in a
                // player build.
                if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
                    GameConstants.LEVELNO = CurrentLevel;
            }
            // LEVELNO must lie in 0..Missions.Length-1, or this indexing throws.
            currentLevel =  Missions[GameConstants.LEVELNO];
            Missions[GameConstants.LEVELNO].gameObject.SetActive(true);

        }
        void Start()
        {
            
        }
        public void PlayerDead(GameObject player)
        {
            Debug.Log("Player Death");
            if(currentLevel != null)
                currentLevel.OnDeath();
        }

    }
}
