/*
 * A close-up whose frame is 1600 by 800; a click outside that frame closes it.
 */
using UnityEngine;

public class ZoomSceneWide : ZoomScene
{
    protected override Vector2 frameSize
    {
        get { return new Vector2(1600, 800); }
    }
}
