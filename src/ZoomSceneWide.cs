using System;
using System.Collections.Generic;
using UnityEngine;

public class ZoomSceneWide : ZoomScene
{

}
