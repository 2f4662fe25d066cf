/*
 * Saves the viewer's current image through the native _saveWallpaper function, passing the
 * JPG-encoded bytes with the texture's width and height. A SAVED dialog stays up for ten seconds
 * on success. Any exception during encoding or the native call is caught and logged, and then no
 * dialog is shown.
 */
using UnityEngine;
using System.Runtime.InteropServices;


public class WallpaperScreen : Screen
{
    [SerializeField] private Button m_btnSet;
    [SerializeField] private ImageViewer m_viewer;

    /// <summary>
    /// "__Internal" makes Unity resolve the symbol from native code linked statically into the app,
    /// as on iOS.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "_saveWallpaper")]
    static extern bool _saveWallpaper(byte[] texture, int width, int height);
	
    public override void Start()
    {
        base.Start();
        m_btnSet.onMouseClick += OnSetClick;
    }
	
    /// <summary>
    /// Up to three attempts; the SAVED dialog appears after the first call that succeeds.
    /// </summary>
    void OnSetClick(MouseResponder m)
    {
        try
        {
            // EncodeToJPG needs a readable Texture2D; a failed cast or an unreadable texture
            // throws into the catch below.
            Texture2D tx2d = m_viewer.CurrentImage.texture as Texture2D;
            byte[] bytes = tx2d.EncodeToJPG();
            bool saved1 = _saveWallpaper(bytes, tx2d.width, tx2d.height);
            
            Debug.Log("try 1: " + saved1);
            
            if (saved1)
            {
                MessageDialog.DoShow("message_dialog", Localization.GetString("SAVED", "common") + "\n", null, 10f);
                return;
            }
            
            // Each retry encodes the texture again and repeats the same call straight away, with
            // no delay.
            byte[] bytes1 = tx2d.EncodeToJPG();
            bool saved2 = _saveWallpaper(bytes1, tx2d.width, tx2d.height);
            
            Debug.Log("try 2: " + saved2);
            
            if (saved2)
            {
                MessageDialog.DoShow("message_dialog", Localization.GetString("SAVED", "common") + "\n", null, 10f);
                return;
            }

            byte[] bytes2 = tx2d.EncodeToJPG();
            bool saved3 = _saveWallpaper(bytes2, tx2d.width, tx2d.height);
            Debug.Log("try 3: " + saved3);

            if (saved3)
            {
                MessageDialog.DoShow("message_dialog", Localization.GetString("SAVED", "common") + "\n", null, 10f);
            }
        }
        catch (System.Exception e)
        {
            // On failure the user gets no message; the exception only goes to the log.
            LOG.Log(e.ToString());
        }
    }
}
