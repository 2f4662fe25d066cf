using System;
using System.Collections.Generic;
using UnityEngine;

namespace CompositionTool
{
    public static class ZoomBorderAnimation
    {
        public static CompositionElement CreateCompositionItem(string texturePath, string name, Dictionary<string, string> parents)
        {
            throw new NotImplementedException("issue 4");
        }

        public static void ResolveParentInfo(Dictionary<string, string> parents, CompositionSequence root)
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
