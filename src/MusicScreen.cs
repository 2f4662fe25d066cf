/*
 * Music player page with one clickable row per track, a volume slider and a progress slider for
 * each track. Start stops the current music, adds a numbered name label to each row, wires the
 * volume slider and the row clicks, and plays the first track. m_target holds the playing row, and
 * m_layerTrack, m_trackName, m_trackPause and m_trackSlider are all read at the same index, so
 * they must match in length and order. A repeating timer moves the progress slider and moves on to
 * the next track, wrapping to the first, near the end. Leaving stops the track and resumes the
 * "hero" music.
 */
using UnityEngine;
using System.Collections.Generic;


public class MusicScreen : Screen
{
    /// <summary>
    /// VOLUME_DIF is the half-travel of the volume slider and the x offset of each track name;
    /// SLIDER_DIF, 140, scales both sliders.
    /// </summary>
    private const float VOLUME_DIF = 70f;
    private const float SLIDER_DIF = VOLUME_DIF * 2f;
    
    [SerializeField] private Sprite m_volumeSlider;
    [SerializeField] private Sprite m_trackPlayed;
    [SerializeField] private List<Sprite> m_layerTrack;
    [SerializeField] private List<string> m_trackName;
    [SerializeField] private List<Sprite> m_trackPause;
    [SerializeField] private List<Sprite> m_trackSlider;

    private Vector3 PLAYED_POS = new Vector3(4, 4, -1);
    
    private Vector3 m_volumeSliderStartPos;
    private Sprite m_target;
    private Sprite m_slider;
    private AudioItem m_currentTrack;
    private Timer m_timer;
    
    public override void Start()
    {
        base.Start();
        
        AudioSystem.StopMusic();

        CreateTrackName();
        
        VolumeSliderLogic();
        
        TrackLogic();
        
        PlayDefaultTrack();
    }
    
    public override void OnLeave()
    {
        StopTrack();
        
        m_target = null;
        
        AudioSystem.PlayMusic("hero");
        
        base.OnLeave();
    }
    
    private void CreateTrackName()
    {
        for(int i = 0; i < m_layerTrack.Count; i++)
        {
            int index = i + 1;
            
            GameObject text = new GameObject("track_name_" + index);
            text.transform.parent = m_layerTrack[i].transform;
            text.transform.localPosition = new Vector3(VOLUME_DIF, 0, -1);
            
            TextMesh mesh = text.AddComponent<TextMesh> ();
            mesh.text = Localization.GetString("track_name", "common") + " " + index;
            mesh.font = (Font)Resources.Load ("gui/font/rebucked");
            mesh.anchor = TextAnchor.MiddleLeft;
            mesh.alignment = TextAlignment.Left;
            mesh.characterSize = 11f;
            mesh.lineSpacing = 1f;
            
            MeshRenderer meshRenderer = text.GetComponent<MeshRenderer>();
            
            if(meshRenderer == null)
                meshRenderer = text.AddComponent<MeshRenderer>();
            
            meshRenderer.castShadows = true;
            meshRenderer.receiveShadows = true;
            meshRenderer.material = mesh.font.material;
            meshRenderer.material.color = new Color32(0, 0, 0, 255);
        }
    }

    private void VolumeSliderLogic()
    {
        // получаю значение юниты в мировых координатах центра m_volumeSlider
        m_volumeSliderStartPos = m_volumeSlider.transform.position;
        
        // Maps volume 0..1 to local x -70..70: a volume of 0.75 gives 140 * 0.25 = 35.
        m_volumeSlider.x = SLIDER_DIF * (AudioSystem.MusicVolume - .5f);
        m_volumeSlider.cursor = Cursor.Type.HandAnimated;
        
        m_volumeSlider.onMouseDown = delegate(MouseResponder a)
        {
            App.TrackMouse(delegate(Vector2 mp)
               {
                // для юниты начало координат находится в центре экрана
                Vector3 pos = m_volumeSlider.transform.position;
                // Keeps the slider within 70 of its start x, then reads the volume back from local
                // x: 35 gives 0.5 + 35/140 = 0.75.
                pos.x = Mathf.Clamp(mp.x, m_volumeSliderStartPos.x - VOLUME_DIF, m_volumeSliderStartPos.x + VOLUME_DIF);
                m_volumeSlider.transform.position = pos;
                   
                AudioSystem.MusicVolume = 0.5f + m_volumeSlider.pos.x / SLIDER_DIF;
            }, null);
        };
    }
    
    private void TrackLogic()
    {
        foreach(Sprite layerSprite in m_layerTrack)
        {
            layerSprite.cursor = Cursor.Type.HandAnimated;
            
            layerSprite.onMouseClick = delegate(MouseResponder m)
            {
                // A click with nothing playing starts that row. A click on the playing row stops
                // it. A click on another row stops the current track and starts the clicked one.
                if(m_target == null)
                {
                    m_target = m as Sprite;
                    PlayTrack();
                }
                else
                {
                    StopTrack();
                    
                    Sprite clicked = m as Sprite;
                    
                    if(clicked == m_target)
                    {
                        m_target = null;
                    }
                    else
                    {
                        m_target = clicked;
                        PlayTrack();
                    }
                }
            };
        }
    }
    
    private void PlayTrack()
    {
        // A zero volume is raised to 0.5 and the slider centred, so a started track can be heard.
        if(AudioSystem.MusicVolume == 0f)
        {
            AudioSystem.MusicVolume = 0.5f;
            m_volumeSlider.x = 0;
        }

        int num =  m_layerTrack.IndexOf(m_target);
        
        m_trackPause[num].Hide();
        
        m_trackPlayed.transform.parent = m_target.transform;
        m_trackPlayed.transform.localPosition = PLAYED_POS;
        
        m_trackPlayed.Show();
        
        m_currentTrack = AudioSystem.PlayMusic(m_trackName[num]);
        
        m_slider = m_trackSlider[num];
        
        // Every 0.5 s the timer maps playback progress 0..1 to x -140..140: at 75% it gives 0.25 *
        // 280 = 70. Once x passes 130, about 96% of the way through, the next track starts.
        m_timer = AddTimer(.5f, a =>
                             {
                                if(m_slider != null && m_currentTrack != null)
                                {
                                    // получаю позицию слайдера прощрывателя по треку 
                                    m_slider.x = ((m_currentTrack.time / m_currentTrack.length) - 0.5f) * SLIDER_DIF * 2f;
                                    
                                    if(m_slider.x > SLIDER_DIF - 10f)
                                    {
                                        PlayNextTrack();
                                    }
                                }
                            }, true);
    }
    
    private void PlayNextTrack()
    {
        StopTrack();
        
        int num = m_layerTrack.IndexOf(m_target);
        
        // After the last row, playback wraps to the first.
        m_target = (num < m_layerTrack.Count - 1) ? m_layerTrack[num + 1] : m_layerTrack[0];
        
        PlayTrack();
    }
    
    /// <summary>
    /// Shows the pause sprite on the current row, hides the playing marker, parks the progress
    /// slider at -140, and clears the timer's callback before destroying it so it cannot fire
    /// again. m_target is left as it is for the caller to change.
    /// </summary>
    private void StopTrack()
    {
        if(m_target != null)
        {
            int num = m_layerTrack.IndexOf(m_target);
            
            m_trackPause[num].Show();    
        }
        
        m_trackPlayed.Hide();
        
        AudioSystem.StopMusic();
        
        m_currentTrack = null;
        
        if(m_slider != null)
        {
            m_slider.x = -SLIDER_DIF;
            m_slider = null;
        }
        
        if(m_timer != null)
        {
            m_timer.onFire = null;
            Destroy(m_timer);
            m_timer = null;
        }
    }
    
    private void PlayDefaultTrack()
    {
        // Needs at least one row in m_layerTrack.
        m_target = m_layerTrack[0];
        PlayTrack();
    }
}
