// Stands in for EOSENVIRONMENTLib.Notifications (window notifications to the desktop EDMS client); a plain class created with new, there is no COM here.
// There is no desktop client: each notification is recorded in Sent, in the order sent.
using System.Collections.Generic;

namespace EOSENVIRONMENTLib
{
    public class Notifications
    {
        public static List<string> Sent { get; } = new List<string>();

        public void Notify(object vtKey, int lOffset = 0, int wParam = 0, int lParam = 0)
        {
            lock (Sent)
                Sent.Add($"{vtKey} {lOffset} {wParam} {lParam}");
        }
    }
}
