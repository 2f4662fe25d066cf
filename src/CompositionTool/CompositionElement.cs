using System;
using System.Collections.Generic;
using UnityEngine;

namespace CompositionTool
{
    /// <summary>
    /// One item of a composition: a picture of width x height whose hotSpot (in its own pixels,
    /// from its bottom-left corner) sits at its pos. Its lifetime in the owning sequence is kept
    /// by the Animator on its GameObject.
    /// </summary>
    public class CompositionElement : GameElement
    {
        public float height { get; set; }

        public Vector2 hotSpot { get; set; }

        /// <summary>
        /// Takes the size of the texture, when there is one, and lays the quad out around hotSpot.
        /// </summary>
        public void Resize()
        {
            Texture texture = renderer.sharedMaterial.mainTexture;
            if (texture != null)
            {
                width = texture.width;
                height = texture.height;
            }

            float left = -hotSpot.x;
            float bottom = -hotSpot.y;
            Mesh mesh = new Mesh();
            mesh.vertices = new Vector3[]
            {
                new Vector3(left, bottom, 0),
                new Vector3(left + width, bottom, 0),
                new Vector3(left + width, bottom + height, 0),
                new Vector3(left, bottom + height, 0)
            };
            mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
            mesh.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
            mesh.RecalculateBounds();
            GetComponent<MeshFilter>().mesh = mesh;
        }

        public float width { get; set; }
    }
}
