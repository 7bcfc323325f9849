/*
 * Swaps an outlined shader onto a renderer's material and pulses that material's "_Color" back and
 * forth between two colors until the component goes away. Start either takes over the renderer,
 * colors, material and saved shader name of another OutlineGlow already on the object, or finds a
 * renderer itself, records its shader name and puts in the outlined shader. Two coroutines,
 * fadeOut and fadeIn, each run for glowFrequency seconds and then start the other. OnDestroy puts
 * the recorded shader back, but skips this while two or more OutlineGlow components are still
 * found on the object.
 */
using System.Collections;
using FluxCore;
using UnityEngine;

public class OutlineGlow : MonoBehaviour
{
    public Color fromColor = Color.white;
    public Color toColor = Color.black;
    public float glowFrequency = 1f;

    private string previousShaderName;
    private Material outlineMaterial;

    public MeshRenderer meshRenderer;
    public SkinnedMeshRenderer skinnedMeshRenderer;

    /// <summary>
    /// Copies every setting, including the shared material and the saved shader name, so a second
    /// instance drives the same material without swapping the shader again.
    /// </summary>
    public void CopyToSelf (OutlineGlow anotherGlow)
    {
        this.meshRenderer = anotherGlow.meshRenderer;
        this.skinnedMeshRenderer = anotherGlow.skinnedMeshRenderer;
        this.toColor = anotherGlow.toColor;
        this.fromColor = anotherGlow.fromColor;
        this.outlineMaterial = anotherGlow.outlineMaterial;
        this.previousShaderName = anotherGlow.previousShaderName;
        this.glowFrequency = anotherGlow.glowFrequency;
    }

	void Start ()
    {
        // If the object already has another OutlineGlow, this one takes over that one's state and
        // starts its own fade loop instead of swapping the shader again; both loops then write to
        // the same material.
        foreach (OutlineGlow glow in this.GetComponents<OutlineGlow>())
        {
            if (glow != this)
            {
                CopyToSelf (glow);
                StartCoroutine (fadeOut());
                return;
            }
        }

        // Renderers assigned in the inspector are used as given; otherwise a MeshRenderer on this
        // object or its children is preferred over a SkinnedMeshRenderer.
        if(meshRenderer == null && skinnedMeshRenderer == null)
        {
            meshRenderer = this.gameObject.GetComponentInChildren<MeshRenderer>();
            if (meshRenderer == null)
            {
                skinnedMeshRenderer = this.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            }
        }

        if (meshRenderer == null && skinnedMeshRenderer == null)
        {
            // Without a renderer there is nothing to outline, so the component removes itself.
            SingletonComponent<LogManager>.Instance.logError ("No MeshRenderer or SkinnedMeshRenderer found");
            Destroy (this);
            return;
        }

        if (meshRenderer != null)
        {
            // Renderer.material returns this renderer's own material instance, so the swap leaves
            // other objects that share the asset alone; the old shader name is kept for OnDestroy.
            previousShaderName = meshRenderer.material.shader.name;
            meshRenderer.material.shader = MaterialUtil.GetMaterialShader(ShaderType.Outlined);
            outlineMaterial = meshRenderer.material;
        }
        else if (skinnedMeshRenderer!= null)
        {
            previousShaderName = skinnedMeshRenderer.material.shader.name;
            skinnedMeshRenderer.material.shader = MaterialUtil.GetMaterialShader(ShaderType.Outlined);
            outlineMaterial = skinnedMeshRenderer.material;
        }

        StartCoroutine (fadeOut());
    }

    void OnDestroy ()
    {
        // While another OutlineGlow is still found on the object, the shader is left alone for
        // that one to restore.
        if (this.GetComponents<OutlineGlow>().Length >= 2)
        {
            return;
        }

        Material material;

        if (meshRenderer != null)
        {
            material = meshRenderer.material;
            if (material != null)
            {
                // The original shader is looked up again by the name saved in Start.
                material.shader = Shader.Find (previousShaderName);
            }
        }
        else if (skinnedMeshRenderer != null)
        {
            material = skinnedMeshRenderer.material;
            if (material != null)
            {
                material.shader = Shader.Find (previousShaderName);
            }
        }
    }   

    /// <summary>
    /// Lerps from toColor back to fromColor over glowFrequency seconds, then starts fadeOut. The
    /// ratio can pass 1 on the last frame, and Color.Lerp clamps it: with glowFrequency 1 and 0.3 s
    /// frames, t runs 0.3, 0.6, 0.9, 1.2, which is clamped to 1.
    /// </summary>
    IEnumerator fadeIn ()
    {
        float passedTime = 0;
        while (passedTime < glowFrequency)
        {
            passedTime += Time.deltaTime;
            outlineMaterial.SetColor ("_Color", Color.Lerp (toColor, fromColor, passedTime / glowFrequency));
            yield return null;
        }

        StartCoroutine (fadeOut ());
    }

    /// <summary>
    /// Lerps from fromColor to toColor, then starts fadeIn, so the two coroutines keep alternating
    /// until the component is stopped or destroyed.
    /// </summary>
    IEnumerator fadeOut ()
    {
        float passedTime = 0;
        while (passedTime < glowFrequency)
        {
            passedTime += Time.deltaTime;
            outlineMaterial.SetColor ("_Color", Color.Lerp (fromColor, toColor, passedTime / glowFrequency));
            yield return null;
        }

        StartCoroutine (fadeIn ());
    }
}
