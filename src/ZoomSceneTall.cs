/*
 * A close-up whose frame is 800 by 1000; a click outside that frame closes it.
 */
using UnityEngine;

public class ZoomSceneTall : ZoomScene
{
    protected override Vector2 frameSize
    {
        get { return new Vector2(800, 1000); }
    }
}
