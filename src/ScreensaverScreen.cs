/*
 * Sets the screensaver from the viewer's current item. It passes the .scr file under the data
 * folder to SetScreenSaver, writes the texture name plus ".ogv" as current_scr into app.config in
 * the profile save path using ASCII, and then shows a confirmation. Start also attaches a scaled
 * animated logo to the screen.
 */
using UnityEngine;
using System.Text;
using System.IO;


public partial class ScreensaverScreen : Screen
{
	[SerializeField] private Button m_btnSet;
    [SerializeField] private ImageViewer m_viewer;
  
    public override void Start()
    {
        base.Start();

		CompositionSequence sequence = AnimatedLogo.Create();
		
        sequence.AttachTo(gameObject);
        sequence.transform.localScale = new Vector3(0.27f, 0.27f, 1);
        sequence.transform.position = new Vector3(1362, 795, -100);

        m_btnSet.onMouseClick += OnSetClick;
    }
    
    void OnSetClick(MouseResponder m)
    {
        string videoName = m_viewer.CurrentImage.texture.name;
        
        string screensaverPath = string.Empty;
        
        screensaverPath += Application.dataPath + "/extra_data/screensaver/";
        
        screensaverPath += "WitchesPranks_FrogsFortune.scr";
        SetScreenSaver(screensaverPath);
        
        StringTable table = new StringTable();
        table.SetString("current_scr", videoName + ".ogv");
        table.Save(Path.Combine(Profiles.GetSavePath(), "app.config"), true, Encoding.ASCII);
        
        MessageDialog.DoShow("message_dialog", Localization.GetString("SCREENSAVER_SET", "common"), null);
    }
}
