/*
 * A close-up whose frame is 1000 by 1000; a click outside that frame closes it.
 */
using UnityEngine;

public class ZoomSceneQuadrateBig : ZoomScene
{
    protected override Vector2 frameSize
    {
        get { return new Vector2(1000, 1000); }
    }
}
