// Stand-in for the CoverShooter package (third-person shooter kit): only the members the scripts use,
// as plain state that the host sets.
using UnityEngine;

namespace CoverShooter
{
    public class ThirdPersonCamera : MonoBehaviour { }

    public class CharacterHealth : MonoBehaviour
    {
        public float Health = 100;
        public float MaxHealth = 100;
    }

    public class CharacterMotor : MonoBehaviour
    {
        public bool IsAlive = true;
    }
}
