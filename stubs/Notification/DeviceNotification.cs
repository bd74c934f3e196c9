// Stand-in for the device's local notification service (iOS / Android); not game code.
// Shows nothing: records what is scheduled and cancelled.
using System.Collections.Generic;

public static class DeviceNotification
{
    public class Entry
    {
        public int id;
        public long delaySeconds;
        public string message;
    }

    public static List<Entry> scheduled { get; } = new List<Entry>();

    public static void Schedule(int id, long delaySeconds, string message)
    {
        Cancel(id);
        scheduled.Add(new Entry { id = id, delaySeconds = delaySeconds, message = message });
    }

    public static void Cancel(int id)
    {
        scheduled.RemoveAll(e => e.id == id);
    }

    public static void Reset()
    {
        scheduled.Clear();
    }
}
