/*
 * A close-up whose frame is 1400 by 900; a click outside that frame closes it.
 */
using UnityEngine;

public class ZoomSceneBig : ZoomScene
{
    protected override Vector2 frameSize
    {
        get { return new Vector2(1400, 900); }
    }
}
