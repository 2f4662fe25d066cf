using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A flat quad in world pixels with a tint color; the element's opacity multiplies the color's
/// alpha.
/// </summary>
public class SpriteBase : GameElement
{
    private Color m_color = Color.white;

    public Color color
    {
        get { return this.m_color; }
        set
        {
            this.m_color = value;
            if (this.renderer != null && this.renderer.material != null)
            {
                this.renderer.material.color = value;
            }
            this.UpdateState();
        }
    }

    protected override void ApplyState(bool shown, float alpha)
    {
        base.ApplyState(shown, alpha * this.m_color.a);
    }

    /// <summary>
    /// A null shader takes the game's normal sprite shader.
    /// </summary>
    protected void SetMaterial(Shader shader, Texture texture)
    {
        if (this.GetComponent<MeshRenderer>() == null)
        {
            this.gameObject.AddComponent<MeshRenderer>();
        }
        Material material = new Material(shader != null ? shader : Shader.Find("vexillum/Sprites/Normal"));
        material.mainTexture = texture;
        material.color = this.m_color;
        this.renderer.material = material;
        this.UpdateState();
    }

    /// <summary>
    /// Builds the quad `size` wide and high with its origin at `hotSpot` (measured from the
    /// bottom-left corner), showing the `uv` part of the texture. The collider, when asked for,
    /// is a MeshCollider on the same mesh.
    /// </summary>
    protected void BuildQuad(Vector2 size, Vector2 hotSpot, Rect uv, bool withCollider)
    {
        MeshFilter filter = this.GetComponent<MeshFilter>();
        if (filter == null)
        {
            filter = this.gameObject.AddComponent<MeshFilter>();
        }
        float left = -hotSpot.x;
        float bottom = -hotSpot.y;
        Mesh mesh = new Mesh();
        mesh.name = this.name;
        mesh.vertices = new Vector3[]
        {
            new Vector3(left, bottom, 0f),
            new Vector3(left + size.x, bottom, 0f),
            new Vector3(left + size.x, bottom + size.y, 0f),
            new Vector3(left, bottom + size.y, 0f)
        };
        mesh.uv = QuadUV(uv);
        mesh.triangles = new int[] { 0, 3, 2, 0, 2, 1 };
        mesh.RecalculateBounds();
        filter.sharedMesh = mesh;

        if (withCollider)
        {
            MeshCollider meshCollider = this.GetComponent<MeshCollider>();
            if (meshCollider == null)
            {
                meshCollider = this.gameObject.AddComponent<MeshCollider>();
            }
            meshCollider.sharedMesh = mesh;
        }
        this.UpdateState();
    }

    protected static Vector2[] QuadUV(Rect uv)
    {
        return new Vector2[]
        {
            new Vector2(uv.xMin, uv.yMin),
            new Vector2(uv.xMax, uv.yMin),
            new Vector2(uv.xMax, uv.yMax),
            new Vector2(uv.xMin, uv.yMax)
        };
    }
}
