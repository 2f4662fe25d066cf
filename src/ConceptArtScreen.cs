using UnityEngine;
using System.Runtime.InteropServices;


/// <summary>
/// Screen that shows concept art in an ImageViewer and hands the current image to a native save
/// routine.
/// </summary>
public class ConceptArtScreen : Screen
{
    [SerializeField] private Button m_btnSave;
    [SerializeField] private ImageViewer m_viewer;

    /// <summary>
    /// Native entry point linked into the player binary itself; it receives JPG-encoded bytes plus
    /// the texture's pixel size and reports success as a bool.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "_saveConcept")]
    static extern bool _saveConcept(byte[] texture, int width, int height);
		
    public override void Start()
    {
        base.Start();
        m_btnSave.onMouseClick += OnSaveClick;
    }

    void OnSaveClick(MouseResponder m)
    {
        // The texture is encoded and sent up to three times; the first call that returns true
        // shows the dialog and stops. When all three fail no dialog is shown.
        try
        {
            // The cast yields null for a texture that is not a Texture2D, and the resulting
            // exception lands in the catch below, so no dialog is shown.
            Texture2D tx2d = m_viewer.CurrentImage.texture as Texture2D;
            byte[] bytes = tx2d.EncodeToJPG();
            bool saved1 = _saveConcept(bytes, tx2d.width, tx2d.height);
            
            Debug.Log("try 1: " + saved1);
            
            if (saved1)
            {
                MessageDialog.DoShow("message_dialog", Localization.GetString("SAVED", "common") + "\n", null, 10f);
                return;
            }
            
            byte[] bytes1 = tx2d.EncodeToJPG();
            bool saved2 = _saveConcept(bytes1, tx2d.width, tx2d.height);
            
            Debug.Log("try 2: " + saved2);
            
            if (saved2)
            {
                MessageDialog.DoShow("message_dialog", Localization.GetString("SAVED", "common") + "\n", null, 10f);
                return;
            }
            
            byte[] bytes2 = tx2d.EncodeToJPG();
            bool saved3 = _saveConcept(bytes2, tx2d.width, tx2d.height);
            Debug.Log("try 3: " + saved3);
            
            if (saved3)
            {
                MessageDialog.DoShow("message_dialog", Localization.GetString("SAVED", "common") + "\n", null, 10f);
            }
        }
        catch (System.Exception e)
        {
            LOG.Log(e.ToString());
        }
    }

    /// <summary>
    /// Splits a path into lines of at most cropStep characters, breaking just after a '/'. Example
    /// with cropStep 10: "aa/bbbb/cccccc/d" becomes "aa/bbbb/\ncccccc/d". A part with no '/' is
    /// left whole.
    /// </summary>
    string CropPath(string path, int cropStep)
    {
        const string symb = "/";
        if (path.Length > cropStep && path.Contains(symb))
        {
            int pos = path.IndexOf(symb);
            while (pos < cropStep)
            {
                int tPos = path.IndexOf(symb, pos + 1);
                if (tPos == -1)
                    break;
                if (tPos < cropStep)
                    pos = tPos;
                else
                    break;
            }
            path = path.Substring(0, pos + 1) + "\n" + CropPath(path.Substring(pos + 1), cropStep);
        }
        return path;
    }
}
