using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An element that only groups child elements: they move, show, hide and fade with it.
/// </summary>
public class GameContainer : GameElement
{
}
