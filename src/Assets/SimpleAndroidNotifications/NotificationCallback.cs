/*
 * Holds an integer Id together with a string Data payload.
 */
namespace Assets.SimpleAndroidNotifications
{
    public class NotificationCallback
    {
        public int Id;
        public string Data;
    }
}
