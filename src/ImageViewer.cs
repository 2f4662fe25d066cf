/*
 * Shows a set of sprites one at a time, with left and right buttons to step through them.
 * Initialize fills the list once: it loads numbered textures from a resources path, or, if the
 * path or prefix is empty, takes the list from GetObjects<Sprite>. CastVisibleCondition then sets
 * the button states and leaves only the current image visible. Each step fades the new image in
 * and the old one out through virtual hooks that a subclass can replace, as MovieViewer does.
 */
using UnityEngine;
using System.Collections.Generic;


public class ImageViewer : MonoBehaviourEx
{
    [SerializeField] private Button m_btnLeft;
    [SerializeField] private Button m_btnRight;
    [SerializeField] private string m_resourcesPath = string.Empty;
    [SerializeField] private string m_namePrefix = string.Empty;	
    [SerializeField] private Vector2 m_imageSize;
    [SerializeField] private Vector3 m_imagePos;
    [SerializeField] private string m_nameFilter;
    [SerializeField] private int m_textureCount;
    [SerializeField] private bool m_neededZeroSymbol;

    private bool m_resourcesInitialized = false;
    private List<Sprite> m_images;
    private int m_index;
    
    public Sprite CurrentImage
    {
        get { return m_images[m_index]; }
    }

    public int CurrentIndex
    {
        get { return m_index; }
    }


    protected virtual void Start()
    {
        Initialize();

        CastVisibleCondition();

        // Each handler moves one step, enables the opposite button and disables its own button at
        // the end of the list. With 3 images at index 1, left gives index 0, fades image 0 in and
        // image 1 out, then disables left.
        m_btnLeft.onMouseClick += delegate(MouseResponder a)
        {
            if (m_index > 0)
            {
                m_btnRight.Enable();
                m_index--;
                
                SwitchSprites(m_images[m_index], m_images[m_index + 1]);
                
                if (m_index == 0)
                {
                    m_btnLeft.Disable();
                }
            }
        };

        m_btnRight.onMouseClick += delegate(MouseResponder a)
        {
            if (m_index < m_images.Count - 1)
            {
                m_btnLeft.Enable();
                m_index++;
                
                SwitchSprites(m_images[m_index], m_images[m_index - 1]);
                
                if (m_index == m_images.Count - 1)
                {
                    m_btnRight.Disable();
                }
            }
        };
    }
    
    protected virtual void SwitchSprites(Sprite forShow, Sprite forHide)
    {
        forShow.FadeIn();
        forHide.FadeOut();
    }

    protected virtual void ActivateImage(Sprite image)
    {
        image.opacity = 1;
    }

    protected virtual void DeactivateImage(Sprite image)
    {
        image.opacity = 0;
    }

    /// <summary>
    /// Does nothing until Initialize has run. With an empty list both buttons end up disabled,
    /// because index 0 is both &lt;= 0 and &gt;= Count-1 (-1).
    /// </summary>
    private void CastVisibleCondition()
    {
        if(m_images == null || !m_resourcesInitialized)
            return;
        
        m_btnLeft.Enable();
        m_btnRight.Enable();
        
        if(m_index >= m_images.Count - 1)
        {
            m_btnRight.Disable();
        }
        
        if(m_index <= 0)
        {
            m_btnLeft.Disable();
        }

        if(m_images.Count > 0)
        {
            for(int i = 0; i < m_images.Count; i++)
            {
                DeactivateImage(m_images[i]);
            }
            
            ActivateImage(m_images[m_index]);
        }
    }

    private void Initialize()
    {
        if (!m_resourcesInitialized)
        {
            if (m_resourcesPath != string.Empty && m_namePrefix != string.Empty)
            {
                m_images = new List<Sprite>();
                
                string path = m_resourcesPath + '/' + m_namePrefix;
                
                // Indices run from 1 to m_textureCount inclusive. A texture that does not load, or
                // whose name lacks a non-null m_nameFilter, is skipped, so the list can be shorter
                // than m_textureCount.
                for(int i = 1; i <= m_textureCount;++i)
                {
                    Texture tex = GetTexture(path + GetNameSufix(i)) as Texture;
                    
                    if(tex!=null)
                    {
                        if(m_nameFilter != null)
                        {
                            if(tex.name.Contains(m_nameFilter))
                            {
                                AddImage(tex);
                            }
                        }
                        else
                        {
                            AddImage(tex);
                        }
                    }
                }
            }
            else{
                m_images = GetObjects<Sprite> (true);
            }

            m_resourcesInitialized = true;
        }
    }

    protected virtual Object GetTexture(string path)
    {
        return WebPTexturesCache.GetTextureEx(path);
    }

    /// <summary>
    /// With m_neededZeroSymbol set, pads the index with zeros up to the digit count of
    /// m_textureCount: with 120 textures, 7 becomes "007" and 45 becomes "045".
    /// </summary>
    private string GetNameSufix(int index)
    {
        if (!m_neededZeroSymbol)
            return index.ToString();

        string zeroBeforeNum = string.Empty;
        for (int i = m_textureCount.ToString().Length - index.ToString().Length; i > 0; i--)
            zeroBeforeNum += 0;
        return zeroBeforeNum + index;
    }

    /// <summary>
    /// Builds a sprite of m_imageSize, makes it a child of the viewer, centres its hotspot and
    /// places it at m_imagePos, so every image is drawn in the same spot.
    /// </summary>
    private void AddImage(Texture texture)
    {
        Sprite s = Sprite.Create(
			texture.name,
			Shader.Find("vexillum/Sprites/Normal"),
			texture,
			m_imageSize);
        
        s.transform.parent = transform;
        s.transform.localScale = Vector3.one;
        s.HotSpotToCenter();
        s.transform.localPosition = m_imagePos;
        s.Resize();
		
        m_images.Add(s);
    }
}
