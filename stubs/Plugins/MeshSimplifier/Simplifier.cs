// Stand-in for Ultimate Game Tools' mesh simplifier (UltimateGameTools.MeshSimplifier.Simplifier): nothing is drawn
// here, so "simplifying" copies the original mesh whole into the output mesh, reports progress up to 1 and marks the
// coroutine ended, as the callers wait for.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UltimateGameTools.MeshSimplifier
{
    public class Simplifier : MonoBehaviour
    {
        public delegate void ProgressDelegate(string strTitle, string strProgressMessage, float fT);

        public bool CoroutineEnded;

        private Mesh originalMesh;

        internal void SetOriginalMesh(Mesh mesh)
        {
            originalMesh = mesh;
        }

        public int GetOriginalMeshUniqueVertexCount()
        {
            if (originalMesh == null)
            {
                return 0;
            }
            return new HashSet<Vector3>(originalMesh.vertices).Count;
        }

        public IEnumerator ComputeMeshWithVertexCount(GameObject gameObject, Mesh meshOut, int nVertices, string strProgressDisplayObjectName = "", ProgressDelegate progress = null)
        {
            CoroutineEnded = false;
            yield return null;

            if (originalMesh != null && meshOut != null && meshOut != originalMesh)
            {
                meshOut.vertices = originalMesh.vertices;
                meshOut.uv = originalMesh.uv;
                meshOut.triangles = originalMesh.triangles;
            }

            if (progress != null)
            {
                progress("Simplifying mesh", strProgressDisplayObjectName, 1f);
            }
            CoroutineEnded = true;
        }
    }
}
