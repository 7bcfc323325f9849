/*
 * Simplifies one decoration's mesh to a fraction of its vertices with the MeshSimplify component
 * on the same object, then saves the result through DecorationStandaloneSceneControl and announces
 * it on a static event. Start loads the stored fraction for the decoration's name and optimizes to
 * it, so SetDecoration must have run before the first frame. Optimize ignores calls while a run is
 * in progress; the run copies the current shared mesh, lets the simplifier compute on that copy,
 * and waits for its end flag before swapping it in.
 */
using System;

namespace DecorationCompression
{
    using UnityEngine;
    using System.Collections;

    public class DecorationCompressionControl : MonoBehaviour
    {
        /// <summary>
        /// Starts as an empty lambda so it can be invoked with no subscribers; listeners compare
        /// the passed control to tell which decoration finished.
        /// </summary>
        public static Action<DecorationCompressionControl> OnDecorationOptimizationDone = (dcc) => { };

        private MeshSimplify meshSimplify;

        /// <summary>
        /// A fraction of the original vertices, not a count.
        /// </summary>
        public float CurrentVertexPercentage { get { return MeshSimplify.m_fVertexAmount; } }

        public bool IsOptimizing
        {
            get; private set;
        }

        public Decoration Decoration { get; private set; }

        private MeshSimplify MeshSimplify
        {
            get
            {
                if (meshSimplify == null)
                {
                    meshSimplify = GetComponent<MeshSimplify>();
                }
                return meshSimplify;
            }
        }

        public void Optimize(float fAmount)
        {
            if (IsOptimizing)
                return;

            IsOptimizing = true;
            StartCoroutine(OptimizeRoutine(fAmount));

        }

        public DecorationCompressionControl SetDecoration(Decoration decoration)
        {
            Decoration = decoration;
            return this;
        }

        private IEnumerator OptimizeRoutine(float fAmount)
        {
            // Fractions below 0.01 are raised to 0.01.
            fAmount = Math.Max(0.01f, fAmount);
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            SkinnedMeshRenderer skin = GetComponent<SkinnedMeshRenderer>();
            MeshSimplify.m_fVertexAmount = fAmount;

            if (MeshSimplify)
            {
                if (meshFilter != null || skin != null)
                {
                    Mesh newMesh = null;
                    if (meshFilter != null)
                    {
                        // Simplification works on a copy made with Instantiate, so the shared mesh
                        // asset itself is not changed.
                        newMesh = Instantiate(meshFilter.sharedMesh);
                    }
                    else if (skin != null)
                    {
                        newMesh = Instantiate(skin.sharedMesh);
                    }

                    if (MeshSimplify.GetMeshSimplifier() != null)
                    {
                        MeshSimplify.GetMeshSimplifier().CoroutineEnded = false;
                        // The target vertex count is the fraction times the original unique vertex
                        // count, rounded: 0.25 of 1,000 gives 250.
                        StartCoroutine(MeshSimplify.GetMeshSimplifier().ComputeMeshWithVertexCount(gameObject, newMesh,
                            Mathf.RoundToInt(fAmount * MeshSimplify.GetMeshSimplifier().GetOriginalMeshUniqueVertexCount()),
                            meshSimplify.name, Progress));

                        while (!MeshSimplify.GetMeshSimplifier().CoroutineEnded)
                        {
                            yield return null;
                        }

                        //Set mesh from Mesh Filter or SkinnedMeshRenderer by checking previously
                        //assigned components. If both are null, it means MeshSimplify was added
                        //after the creation of this component
                        if (meshFilter != null)
                        {
                            meshFilter.mesh = newMesh;
                        }
                        else if (skin != null)
                        {
                            skin.sharedMesh = newMesh;
                        }

                        MeshSimplify.m_simplifiedMesh = newMesh;
                    }
                }
            }
        }

        private void Progress(string strTitle, string strMessage, float fT)
        {
            if (fT >= 1)
            {
                // Once fT reaches 1, the busy flag is cleared before the event fires, so a
                // listener can start another Optimize at once; the control is also saved before
                // listeners run.
                IsOptimizing = false;
                DecorationStandaloneSceneControl.Self.SaveItems(new System.Collections.Generic.List<DecorationCompressionControl>() { this });
                OnDecorationOptimizationDone(this);
            }
        }

        private void Start()
        {
            MeshSimplify.ComputeData(false, null);
            // Uses the exact-name lookup, which gives 1 (the full mesh) for a decoration not in
            // the collection.
            MeshSimplify.m_fVertexAmount = DecorationStandaloneSceneControl.Self.CompressionCollection.GetVertexCount(Decoration.ItemInfo.Name);
            Optimize(MeshSimplify.m_fVertexAmount);
        }
    }
}
