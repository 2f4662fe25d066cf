using System;
using System.Collections.Generic;
using UnityEngine;

namespace CompositionTool
{
    /// <summary>
    /// Helpers the CompositionTool's generated code calls to build its items.
    /// </summary>
    public static class ZoomBorderAnimation
    {
        /// <summary>
        /// A textured element with an Animator for its lifetime. The texture comes from
        /// WebPTexturesCache and may be missing; the caller sets hotSpot and calls Resize.
        /// </summary>
        public static CompositionElement CreateCompositionItem(string texturePath, string name, Dictionary<string, string> parents)
        {
            GameObject item = new GameObject(name);
            item.AddComponent<MeshFilter>();
            MeshRenderer renderer = item.AddComponent<MeshRenderer>();
            renderer.material = new Material(Shader.Find("vexillum/Sprites/Normal"));
            renderer.material.mainTexture = WebPTexturesCache.GetTextureEx(texturePath);
            item.AddComponent<Animator>();
            return item.AddComponent<CompositionElement>();
        }

        /// <summary>
        /// Puts each element named as a key under the element named as its value, both found by
        /// name anywhere below root.
        /// </summary>
        public static void ResolveParentInfo(Dictionary<string, string> parents, CompositionSequence root)
        {
            foreach (KeyValuePair<string, string> entry in GenericExtensions.GetSortedInfo(parents))
            {
                GameObject child = ComponentExtensions.GetChild(root, entry.Key, true);
                GameObject parent = ComponentExtensions.GetChild(root, entry.Value, true);
                child.transform.parent = parent.transform;
            }
        }
    }
}
