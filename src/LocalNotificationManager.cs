using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Local notifications around the app going to the background. The game configures none, so
    /// pause and resume are only logged.
    /// </summary>
    public class LocalNotificationManager : Singleton<LocalNotificationManager>
    {
        public void OnGamePause()
        {
            GameDebug.Log("LocalNotification: paused, nothing to schedule");
        }

        public void OnGameResmue()
        {
            GameDebug.Log("LocalNotification: resumed");
        }
    }
}
