public partial class ScreensaverScreen
{
    /// <summary>
    /// Hands the path straight to Desktop.ScreenSaver with no checks here.
    /// </summary>
    void SetScreenSaver(string screensaverPath)
    {
        Desktop.ScreenSaver.Set(screensaverPath);
    }
}
