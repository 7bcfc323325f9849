// Stand-in for Ultimate Game Tools' Mesh Simplify component (MeshSimplify): keeps the object's original mesh and the
// simplified one the game computes, and swaps them on the MeshFilter or SkinnedMeshRenderer. The simplifying itself
// is done by the stand-in Simplifier, which keeps every vertex.
using UltimateGameTools.MeshSimplifier;
using UnityEngine;

public class MeshSimplify : MonoBehaviour
{
    public Mesh m_originalMesh;

    public Mesh m_simplifiedMesh;

    public float m_fVertexAmount = 1f;

    private Simplifier m_meshSimplifier;

    public Simplifier GetMeshSimplifier()
    {
        return m_meshSimplifier;
    }

    /// <summary>
    /// Every bRecurseIntoChildren argument of this stub is ignored, so only this object's own mesh
    /// is handled; the Mesh Simplify component also works through child objects when it is true.
    /// </summary>
    public void ComputeData(bool bRecurseIntoChildren, Simplifier.ProgressDelegate progress = null)
    {
        m_originalMesh = GetObjectMesh();
        if (m_meshSimplifier == null)
        {
            m_meshSimplifier = gameObject.GetComponent<Simplifier>();
            if (m_meshSimplifier == null)
            {
                m_meshSimplifier = gameObject.AddComponent<Simplifier>();
            }
        }
        m_meshSimplifier.SetOriginalMesh(m_originalMesh);

        if (progress != null)
        {
            progress("Preprocessing mesh", name, 1f);
        }
    }

    public void AssignSimplifiedMesh(bool bRecurseIntoChildren)
    {
        if (m_simplifiedMesh != null)
        {
            SetObjectMesh(m_simplifiedMesh);
        }
    }

    public void RestoreOriginalMesh(bool bDeleteData, bool bRecurseIntoChildren)
    {
        if (m_originalMesh != null)
        {
            SetObjectMesh(m_originalMesh);
        }

        if (bDeleteData)
        {
            m_simplifiedMesh = null;
            if (m_meshSimplifier != null)
            {
                DestroyImmediate(m_meshSimplifier);
                m_meshSimplifier = null;
            }
        }
    }

    private Mesh GetObjectMesh()
    {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            return meshFilter.sharedMesh;
        }
        SkinnedMeshRenderer skin = GetComponent<SkinnedMeshRenderer>();
        return skin != null ? skin.sharedMesh : null;
    }

    private void SetObjectMesh(Mesh mesh)
    {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            meshFilter.sharedMesh = mesh;
            return;
        }
        SkinnedMeshRenderer skin = GetComponent<SkinnedMeshRenderer>();
        if (skin != null)
        {
            skin.sharedMesh = mesh;
        }
    }
}
