using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A textured quad. The texture may hold a grid of frames (colsCount x rowsCount, read left to
/// right from the top row); the sprite shows one frame at a time and can play them in a cycle.
/// </summary>
public class Sprite : SpriteBase
{
    [SerializeField] private Texture m_texture;
    [SerializeField] private Vector2 m_hotSpot;
    [SerializeField] private Vector2 m_size;
    [SerializeField] private int m_colsCount = 1;
    [SerializeField] private int m_rowsCount = 1;
    [SerializeField] private int m_framesCount = 1;
    [SerializeField] private float m_FPS = 30f;

    private int m_frame;
    private bool m_omitColliderAutoCreation;
    private bool m_playing;
    private float m_frameTime;

    public static Sprite Create(string name, Shader shader, Texture texture)
    {
        Sprite sprite = new GameObject(name).AddComponent<Sprite>();
        sprite.SetTexture(shader, texture);
        return sprite;
    }

    public static Sprite Create(string name, Shader shader, Texture texture, Vector2 size)
    {
        return Create(name, shader, texture, Vector2.zero, size);
    }

    public static Sprite Create(string name, Shader shader, Texture texture, Vector2 hotSpot, Vector2 size)
    {
        Sprite sprite = new GameObject(name).AddComponent<Sprite>();
        sprite.m_hotSpot = hotSpot;
        sprite.SetTexture(shader, texture);
        sprite.m_size = size;
        sprite.Resize();
        return sprite;
    }

    private void Awake()
    {
        if (this.m_texture != null || this.m_size != Vector2.zero)
        {
            this.Resize();
        }
    }

    /// <summary>
    /// Takes the texture and sizes the sprite to one frame of it (0 x 0 without a texture).
    /// </summary>
    protected void SetTexture(Shader shader, Texture texture)
    {
        this.m_texture = texture;
        this.m_size = texture != null ? new Vector2((float)texture.width / this.m_colsCount, (float)texture.height / this.m_rowsCount) : Vector2.zero;
        this.SetMaterial(shader, texture);
        this.Resize();
    }

    public Texture texture
    {
        get { return this.m_texture; }
    }

    public float width
    {
        get { return this.m_size.x; }
        set { this.m_size.x = value; }
    }

    public float height
    {
        get { return this.m_size.y; }
        set { this.m_size.y = value; }
    }

    public Vector2 hotSpot
    {
        get { return this.m_hotSpot; }
        set { this.m_hotSpot = value; }
    }

    public bool omitColliderAutoCreation
    {
        get { return this.m_omitColliderAutoCreation; }
        set { this.m_omitColliderAutoCreation = value; }
    }

    public int colsCount
    {
        get { return this.m_colsCount; }
        set { this.m_colsCount = value; }
    }

    public int rowsCount
    {
        get { return this.m_rowsCount; }
        set { this.m_rowsCount = value; }
    }

    public int framesCount
    {
        get { return this.m_framesCount; }
        set { this.m_framesCount = value; }
    }

    public float FPS
    {
        get { return this.m_FPS; }
        set { this.m_FPS = value; }
    }

    public int frame
    {
        get { return this.m_frame; }
        set
        {
            this.m_frame = value;
            MeshFilter filter = this.GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null)
            {
                filter.sharedMesh.uv = QuadUV(this.FrameRect());
            }
        }
    }

    public void HotSpotToCenter()
    {
        this.m_hotSpot = this.m_size / 2f;
        this.Resize();
    }

    /// <summary>
    /// Rebuilds the quad (and its collider, unless omitColliderAutoCreation) after the size or
    /// the hot spot changed.
    /// </summary>
    public void Resize()
    {
        if (this.renderer == null || this.renderer.sharedMaterial == null)
        {
            this.SetMaterial(null, this.m_texture);
        }
        this.BuildQuad(this.m_size, this.m_hotSpot, this.FrameRect(), !this.m_omitColliderAutoCreation);
    }

    private Rect FrameRect()
    {
        float w = 1f / this.m_colsCount;
        float h = 1f / this.m_rowsCount;
        int col = this.m_frame % this.m_colsCount;
        int row = this.m_frame / this.m_colsCount;
        return new Rect(col * w, 1f - (row + 1) * h, w, h);
    }

    /// <summary>
    /// StartToEndCycled runs from the first frame to the last at FPS and starts over.
    /// </summary>
    public void PlayAnimation(ChangeType type)
    {
        this.m_playing = true;
        this.m_frameTime = 0f;
        this.frame = 0;
    }

    public void StopAnimation()
    {
        this.m_playing = false;
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (!this.m_playing || this.m_FPS <= 0f)
        {
            return;
        }
        this.m_frameTime += timeDelta;
        int frames = (int)(this.m_frameTime * this.m_FPS);
        if (frames > 0)
        {
            this.m_frameTime -= frames / this.m_FPS;
            this.frame = (this.m_frame + frames) % this.m_framesCount;
        }
    }

    /// <summary>
    /// Only a movie texture plays; an image sprite has nothing to play.
    /// </summary>
    public void PlayVideo(bool loop)
    {
        MovieTexture movie = this.m_texture as MovieTexture;
        if (movie != null)
        {
            movie.loop = loop;
            movie.Play();
        }
    }

    public void StopVideo()
    {
        MovieTexture movie = this.m_texture as MovieTexture;
        if (movie != null)
        {
            movie.Stop();
        }
    }

    /// <summary>
    /// A copy under the same parent at the same place, with its own material and mesh.
    /// </summary>
    public Sprite Clone()
    {
        GameObject copy = (GameObject)Instantiate(this.gameObject);
        copy.transform.parent = this.transform.parent;
        copy.transform.localPosition = this.transform.localPosition;
        copy.transform.localRotation = this.transform.localRotation;
        copy.transform.localScale = this.transform.localScale;
        Sprite sprite = copy.GetComponent<Sprite>();
        if (this.renderer != null)
        {
            sprite.renderer.material = new Material(this.renderer.material);
        }
        sprite.Resize();
        return sprite;
    }
}
