// Stand-in for Invector, a third-person character controller package that is not here: the player's
// health, time scale, movement lock, pause, walk or run, camera distance and health display, with
// no character to move.
using UnityEngine;

public class vThirdPersonInput : MonoBehaviour
{
    public void PauseGame(int value) => Time.timeScale = value;
}

namespace Invector
{
    public class v3rdPersonCamera : MonoBehaviour
    {
        public class CameraState
        {
            public float defaultDistance;
        }

        public CameraState lerpState = new CameraState();
    }

    public class vHUDController : MonoBehaviour
    {
        public void GetHealth(float value) => Engine.Print(name + " health " + value);
    }
}

namespace Invector.CharacterController
{
    public class vCharacter : MonoBehaviour
    {
        public float currentHealth;
        public float maxHealth;
    }

    public class vThirdPersonMotor : MonoBehaviour
    {
        public float timeScale = 1;
        public bool LockMovement;
    }

    public class vTopDownController : MonoBehaviour
    {
        bool running;

        public void PauseGame(int value) => Time.timeScale = value;

        public void WalkRun()
        {
            running = !running;
            Engine.Print(name + (running ? " runs" : " walks"));
        }
    }
}
