/*
 * Draws a line from this grab point to the next one in a chain, using immediate-mode GL with a
 * material built at start. Unity calls OnPostRender only on scripts attached to a camera, so the
 * line is drawn only from there.
 */
using UnityEngine;

public class UIGrabPoint : MonoBehaviour
{
    public UIGrabPoint _grabNext;
    public Material lineMat;

    // Use this for initialization
    void Start()
    {
        // The inline shader blends by source alpha and turns off depth writes and culling, so
        // lines draw translucent over the scene.
        lineMat = new Material("Shader \"Lines/Colored Blended\" {" +
            "SubShader { Pass { " +
            "    Blend SrcAlpha OneMinusSrcAlpha " +
            "    ZWrite Off Cull Off Fog { Mode Off } " +
            "    BindChannels {" +
            "     Bind \"vertex\", vertex Bind \"color\", color }" +
            "} } }");
    }

    void DrawConnectingLines()
    {

    }

    void DrawLine(Vector3 i_point1, Vector3 i_point2, Material i_lineMat)
    {
        // The pass is set before Begin; GL takes no material change between Begin and End.
        if (i_lineMat != null)
            i_lineMat.SetPass(0);
        GL.Begin(GL.LINES);
        if (i_lineMat != null)
        {
            GL.Color(new Color(lineMat.color.r, lineMat.color.g, lineMat.color.b, lineMat.color.a));
        }

        GL.Vertex3(i_point1.x, i_point1.y, i_point1.z);
        GL.Vertex3(i_point2.x, i_point2.y, i_point2.z);
        GL.End();
    }

    void OnPostRender()
    {
        // A point with no successor draws nothing, which ends the chain.
        if (_grabNext != null)
        {
            DrawLine(this.transform.position, _grabNext.transform.position, lineMat);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            
        }
    }
}
