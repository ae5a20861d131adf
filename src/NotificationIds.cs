/// <summary>
/// Notifications known by id. The id is also the device id, so a new schedule replaces the old.
/// </summary>
public enum NotificationIds
{
    None = 0,
    LifeFull = 1
}
