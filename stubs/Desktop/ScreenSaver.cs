// Stands in for the Windows desktop's screensaver setting (SCRNSAVE.EXE under
// HKEY_CURRENT_USER\Control Panel\Desktop): the chosen .scr path is kept; nothing is installed.
namespace Desktop
{
    public static class ScreenSaver
    {
        public static string path { get; private set; }

        public static void Set(string screensaverPath)
        {
            path = screensaverPath;
        }
    }
}
