public partial class ScreensaverScreen
{
    void SetScreenSaver(string screensaverPath)
    {
        throw new System.NotImplementedException("issue 6");
    }
}
