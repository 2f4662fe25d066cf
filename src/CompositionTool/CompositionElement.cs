using System;
using System.Collections.Generic;
using UnityEngine;

namespace CompositionTool
{
    public class CompositionElement : GameElement
    {
        public float height { get; set; }

        public Vector2 hotSpot { get; set; }

        public void Resize()
        {
            throw new NotImplementedException("issue 4");
        }

        public float width { get; set; }
    }
}
