// Stands in for EOSENVIRONMENTLib.Notifications (window notifications to the desktop EDMS client); a plain class created with new, there is no COM here.
namespace EOSENVIRONMENTLib
{
    public class Notifications
    {
        public void Notify(object vtKey, int lOffset = 0, int wParam = 0, int lParam = 0) { }
    }
}
