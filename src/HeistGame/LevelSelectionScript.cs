using UnityEngine;

namespace HeistGame
{
    /// <summary>
    /// The level selection screen; the screen itself is not part of this project.
    /// </summary>
    public class LevelSelectionScript : MonoBehaviour
    {
        public static bool next;
    }
}
