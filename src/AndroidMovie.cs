/*
 * Plays a named .mp4 movie through a Java MoviePlayer singleton reached over Unity's Android
 * bridge; on other platforms it only fakes a finish after one second. Create makes a GameObject
 * named "movie_" + name and passes that name and the cancel mode to the plugin. Play then sends
 * the file name, the subtitle text gathered by LoadSubtitles and two flags, and asks for a skip
 * tip. Each plugin call fetches the singleton again inside using blocks that dispose the Java
 * references.
 */
using System;
using System.IO;

using UnityEngine;

using Actions;

public class AndroidMovie : MobileMovie
{
    private const int DEFAULT_DPI = 326;
    /// <summary>
    /// Base name without extension; Play appends ".mp4", and the object name is "movie_" plus this
    /// value.
    /// </summary>
    private string m_movieName;
    /// <summary>
    /// Newline-joined subtitle text that Play sends whole to the plugin; it stays empty when no
    /// asset was found.
    /// </summary>
    private string m_subtitles;

    public override bool LoadSubtitles(string fileName)
    {
        // The path is text/<current language, lowercased>/<fileName> under Resources, and the
        // as-cast yields null for a missing asset.
        TextAsset ta = Resources.Load("text/" + Localization.currentLanguage.ToString().ToLower() + "/" + fileName, typeof(TextAsset)) as TextAsset;

        m_subtitles = string.Empty;
        if (ta != null)
        {
            using (StreamReader streamReader = new StreamReader(new MemoryStream(ta.bytes)))
            {
                string lineInTable;

                while ((lineInTable = streamReader.ReadLine()) != null)
                {
                    // ReadLine strips \r and \n, so both line-ending styles come out as '\n', and
                    // every line, including the last, gets one appended.
                    m_subtitles += lineInTable + '\n';
                }
            }
        }

        return true;
    }

    public override void Stop()
    {
        // The flag is cleared on every platform, before the plugin call and regardless of it.
        this.m_isPlaying = false;

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass moviePlayer = new AndroidJavaClass("com.quaravio.movieplugin.MoviePlayer"))
            {
                using (AndroidJavaObject instance = moviePlayer.CallStatic<AndroidJavaObject>("getInstance"))
                {
                    instance.Call("movieFinish");
                }
            }
        }
    }

    void FinishCallback(string msg)
    {
        // Uses the same "movie_" + name that Create gave the object, so with two movies of one
        // name Find can return either object.
        GameObject movieObject = GameObject.Find("movie_" + m_movieName);

        if (movieObject)
        {
            UnityEngine.Object.Destroy(movieObject);
        }

        if (this.m_onFinish != null)
        {
            this.m_onFinish();
        }
    }

    void TouchesEnded()
    {
        this.OnTouchEnded(new TouchEventArgs(1));
    }

    public override void ClearSubtitles()
    {
        m_subtitles = string.Empty;
    }

    void ReadyToPlay()
    {
        if (this.m_onStart != null)
        {
            this.m_onStart();
        }
    }

    public override void SetSubtitles(string text)
    {
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass moviePlayer = new AndroidJavaClass("com.quaravio.movieplugin.MoviePlayer"))
            {
                using (AndroidJavaObject instance = moviePlayer.CallStatic<AndroidJavaObject>("getInstance"))
                {
                    instance.Call("setSubtitle", text);
                }
            }
        }
    }

    public static AndroidMovie Create(string movieName, CancelMovieAction cancelMovieAction, bool pauseGame)
    {
        GameObject gameObject = new GameObject("movie_" + movieName);
        // Centred on screen at z -5500; for example, a 1024x768 screen gives (512, 384, -5500).
        gameObject.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -5500);

        AndroidMovie movie = gameObject.AddComponent<AndroidMovie>();
        movie.m_movieName = movieName;

        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass moviePlayer = new AndroidJavaClass("com.quaravio.movieplugin.MoviePlayer"))
            {
                using (AndroidJavaObject jo = moviePlayer.CallStatic<AndroidJavaObject>("getInstance"))
                {
                    // The plugin receives the object's name and the cancel mode as its int value.
                    jo.Call("setGameObjectName", "movie_" + movieName);
                    jo.Call("setCancelMovieAction", (int)cancelMovieAction);
                }
            }
        }
        else
        {
            Debug.Log("not supported");
        }

        return movie;
    }

    public static AndroidMovie Create(string movieName, CancelMovieAction cancelMovieAction, bool pauseGame, string subtitleName)
    {
        AndroidMovie movie = AndroidMovie.Create(movieName, cancelMovieAction, pauseGame);

        movie.LoadSubtitles(subtitleName);
        Debug.Log("implement support of subtitles");
        return movie;
    }

    public void PlayWithOutStartEndExtension(bool isDialog)
    {
        this.Play(isDialog);
    }

    public override void PlayWithOutStartEndExtension()
    {
        this.Play(false);
    }

    public override void Play()
    {
        this.Play(false);
    }

    public void Play(bool isDialog)
    {
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass moviePlayer = new AndroidJavaClass("com.quaravio.movieplugin.MoviePlayer"))
            {
                using (AndroidJavaObject jo = moviePlayer.CallStatic<AndroidJavaObject>("getInstance"))
                {
                    // The arguments are the file name with .mp4 added, the full subtitle text, the
                    // negation of isDialog, and App.isPhone.
                    jo.Call("playMovie", m_movieName + ".mp4", m_subtitles, !isDialog, App.isPhone);

                    // The tip colour is (0, 0.82, 1) and the offset is (-20, 30 - ScreenHeight/2);
                    // with a 768-pixel height, offset y is -354.
                    this.CreateTip(Localization.GetString("double_tap_to_skip"), new Color(0.000f, 0.820f, 1f, 255.0f / 255.0f), TextAlignment.Right, new Vector2(-20, -(App.ScreenHeight / 2) + 30), "Arial", 20);
                }
            }
        }
        else
        {
            // Off Android no movie plays; FinishCallback runs after one second, so m_onFinish is
            // still raised.
            this.AddTimer(1.0f, (Timer timer) =>
            {
                Debug.Log("not supported");
                this.FinishCallback(string.Empty);
            });
        }
    }

    public override void ShowDialogGUI()
    {
    }

    public override void CreateTip(string text, Color color, TextAlignment alignment, Vector2 offset, string fontName, int fontSize)
    {
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            try
            {
                using (AndroidJavaClass moviePlayer = new AndroidJavaClass("com.quaravio.movieplugin.MoviePlayer"))
                {
                    using (AndroidJavaObject jo = moviePlayer.CallStatic<AndroidJavaObject>("getInstance"))
                    {
                        // The size sent is three larger than requested; for example, 20 becomes
                        // 23.
                        fontSize += 3;
                        // Colour channels are sent as truncated 0-255 ints, so 0.82 becomes 209,
                        // and alpha is not sent; alignment is sent as its enum int.
                        jo.Call("createTip", text, (int)(color.r * 255f), (int)(color.g * 255f), (int)(color.b * 255f), (int)alignment, (int)offset.x, (int)offset.y, fontSize, App.ScreenWidth, App.ScreenHeight);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from the Java call are logged and swallowed, so a plugin failure does
                // not propagate to Play.
                UnityEngine.Debug.Log("ERROR" + e.Message);
            }
        }
    }
}
