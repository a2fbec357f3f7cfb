// Stand-in for a pause asset (outside code): EleckTek.PauseController, written from its caller in
// src/ (Pause). Only the member it uses.
using UnityEngine;

namespace EleckTek
{
    /// <summary>
    /// Pauses the game: while activatePause is true Time.timeScale is 0; set back to false, it is 1.
    /// </summary>
    public class PauseController : MonoBehaviour
    {
        [SerializeField]
        private bool paused;

        public bool activatePause
        {
            get { return paused; }
            set
            {
                paused = value;
                Time.timeScale = value ? 0f : 1f;
            }
        }

        void OnDestroy()
        {
            // A scene left while paused (the pause menu's exit) does not stay frozen.
            if (paused)
            {
                Time.timeScale = 1f;
            }
        }
    }
}
