using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An invisible clickable area: the BoxCollider on its object (from the scene, or added beside
/// it) is the zone.
/// </summary>
public class ActiveZone : GameElement
{
}
