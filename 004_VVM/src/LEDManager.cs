namespace VVM
{
    /// <summary>
    /// The notification LED of the phone. NotificationManager's player thread holds one while it
    /// runs; nothing else of it is used.
    /// </summary>
    public class LEDManager
    {
    }
}
