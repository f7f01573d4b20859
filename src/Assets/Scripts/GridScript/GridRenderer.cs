/*
 * Keeps a wrapped LineRenderer and a local copy of every vertex position, so positions can be read
 * back from the copy. SetLineRenderer must run before Enabled or SetVertexCount, and
 * SetVertexCount must run before SetPosition.
 */
using UnityEngine;

public class GridRenderer : MonoBehaviour
{
    
    private Vector3[] m_vertices;
    private LineRenderer m_lineRenderer;

    public bool Enabled 
    {
        get
        {
            return m_lineRenderer.enabled;
        }
        set
        {
            m_lineRenderer.enabled = value;
        }
    }

    public void SetLineRenderer(LineRenderer lineRenderer)
    {
        m_lineRenderer = lineRenderer;
    }

    public LineRenderer GetLineRenderer()
    {
        return m_lineRenderer;
    }

    public void SetPosition(int index, Vector3 position)
    {
        m_vertices[index] = position;
        m_lineRenderer.SetPosition(index, position);
    }

    public Vector3 GetPosition(int index)
    {
        return m_vertices[index];
    }

    public void SetVertexCount(int count)
    {
        // Reallocating the array discards every stored position, so all positions need setting
        // again after each count change.
        m_vertices = new Vector3[count];
        m_lineRenderer.SetVertexCount(count);
    }

    public int GetVertexCount()
    {
        return m_vertices.Length;
    }
}
