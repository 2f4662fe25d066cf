/*
 * Draws a full-screen quad after the camera renders. The quad writes alpha 1 to every pixel and
 * leaves the colour channels unchanged, so the rendered image ends up fully opaque.
 */
using UnityEngine;

public class AlphaFill : MonoBehaviour
{
    static Material m_material = null;

    void OnPostRender()
    {
        if (m_material == null)
        {
            // Created on first use and then shared by every instance through the static field.
            m_material = new Material("Shader \"Hidden/SetAlpha\" {SubShader {\tPass {\t\tZTest Always Cull Off ZWrite Off\t\tColorMask A\t\tColor (1,1,1,1)\t}}}");
        }

        GL.PushMatrix();
        GL.LoadOrtho();
        m_material.SetPass(0);
        GL.Begin(GL.QUADS);
        GL.Vertex3(0.0f, 0.0f, 0.1f);
        GL.Vertex3(1.0f, 0.0f, 0.1f);
        GL.Vertex3(1.0f, 1.0f, 0.1f);
        GL.Vertex3(0.0f, 1.0f, 0.1f);
        GL.End();
        GL.PopMatrix();
    }
}
