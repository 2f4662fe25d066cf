/*
 * Image viewer whose textures come from Resources.Load and whose images also play video. The shown
 * or activated image starts playing and hidden ones stop, in addition to the base opacity and fade
 * changes.
 */
using UnityEngine;


public class MovieViewer : ImageViewer
{
    protected override Object GetTexture (string path)
    {
        return Resources.Load(path);
    }

    protected override void SwitchSprites(Sprite forShow, Sprite forHide)
    {
        base.SwitchSprites(forShow, forHide);

        forShow.PlayVideo(true);
        forHide.StopVideo();
    }

    protected override void ActivateImage(Sprite image)
    {
        base.ActivateImage(image);
        
        image.PlayVideo(true);
    }

    protected override void DeactivateImage(Sprite image)
    {
        base.DeactivateImage(image);

        image.StopVideo();
    }
}
