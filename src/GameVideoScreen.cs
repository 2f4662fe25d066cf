/*
 * Plays the movie named after the viewer's current texture, using the value in m_movieTime at the
 * viewer's current index, and hides the in-game panel when the movie finishes.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameVideoScreen : Screen
{
    [SerializeField] private Button m_btnPlay;
    [SerializeField] private ImageViewer m_viewer;
    [SerializeField] private List<float> m_movieTime;

    public override void Start()
    {
        base.Start();
        m_btnPlay.onMouseClick += OnPlayClick;
    }

    private void OnPlayClick(MouseResponder m)
    {
        string movieName = m_viewer.CurrentImage.texture.name;
        Movie movie = PlayMovie(movieName, m_movieTime[m_viewer.CurrentIndex], null);
        movie.onFinish += () => { IngamePanel.Hide(); };
    }
}
