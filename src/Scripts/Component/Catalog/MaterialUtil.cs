/*
 * Texture and shader helpers: they map ShaderType values to shader names and look the shaders up,
 * resize a texture by reading one of its mip levels, and stamp one texture onto a copy of another
 * with alpha blending and wraparound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a dictionary that maps shader types to shader names.
/// </summary>
public static class MaterialUtil
{
  public static readonly string SHADER_SATURATION = "Custom/Saturation3D";
  public static readonly string SHADER_UNLIT_COLORED = "Custom/SaturHueTintVal";
  public static readonly string SHADER_UNLIT_OUTLINED = "Outlined/Unlit";
  public static readonly string SHADER_UNLIT_TEXTURE = "Unlit/Texture";
  public static readonly string SHADER_UNLIT_TRANSPARENT = "Unlit/Transparent";
  public static readonly string SHADER_UNLIT_TRANSPARENT_ZWRITE = "Unlit/Transparent ZWrite";

  /// <summary>
  /// Unlit and UnlitTiled both map to the plain unlit texture shader; any type missing here falls
  /// back to that shader in GetMaterialShader.
  /// </summary>
  public static readonly Dictionary<ShaderType, string> shaderDict = new Dictionary<ShaderType, string>()
  {
    {ShaderType.Unlit, SHADER_UNLIT_TEXTURE},
    {ShaderType.UnlitTransparent, SHADER_UNLIT_TRANSPARENT},
    {ShaderType.UnlitColored, SHADER_UNLIT_COLORED},
    {ShaderType.UnlitTiled, SHADER_UNLIT_TEXTURE},
    {ShaderType.Saturation, SHADER_SATURATION},
    {ShaderType.Outlined, SHADER_UNLIT_OUTLINED},
    {ShaderType.TransparentZWrite, SHADER_UNLIT_TRANSPARENT_ZWRITE},
  };

  public static Texture2D ChangeResolution(Texture2D originalTexture, int size)
  {
    //Save scene texture
    Texture2D savedTexture = new Texture2D(originalTexture.width, originalTexture.height);

    //Set new texture
    Texture2D cropTexture = new Texture2D(size, size);
    // Picks the mip level that matches the target size: a 1024-wide source with size 256 gives
    // 1024/256 = 4 and log2 4 = 2, so level 2 (256 px) is read. That level must hold size×size
    // pixels for SetPixels.
    int startY = Mathf.RoundToInt(Mathf.Log(originalTexture.width / size, 2));
    cropTexture.SetPixels(originalTexture.GetPixels(startY));
    cropTexture.Apply();
    // LoadImage later resizes savedTexture to this PNG, so the result is size by size despite the
    // dimensions it was created with.
    byte[] pngBytes = cropTexture.EncodeToPNG();
    // The crop texture is only needed for encoding, so it is destroyed here.
    UnityEngine.Object.Destroy(cropTexture);

    //Load
    savedTexture.LoadImage(pngBytes);

    //Set scene texture
    return savedTexture;
  }

  public static Texture2D CombineTextures(Texture2D baseTexture, Texture2D drawTexture, float offsetXRatio = 0f, float offsetYRatio = 0f)
  {
    // Works on an instantiated copy so baseTexture is left unchanged; both textures must be
    // readable.
    Texture2D finalTexture = UnityEngine.Object.Instantiate(baseTexture) as Texture2D;
    Color[] baseArray = finalTexture.GetPixels();

    Color[] combineArray = drawTexture.GetPixels();

    //Get starting points for our work
    int startX = (finalTexture.width / 2) - (drawTexture.width / 2);
    int startY = (finalTexture.height / 2) - (drawTexture.height / 2);

    int xOffset = Mathf.FloorToInt(finalTexture.width * offsetXRatio);
    int yOffset = Mathf.FloorToInt(finalTexture.height * offsetYRatio);
    //Iterate in the size of the picture we want to insert
    for (int y = 0; y < drawTexture.height; y++)
    {
      for (int x = 0; x < drawTexture.width; x++)
      {
        //memorize the point to draw the combine texture
        int pX = (startX+xOffset+ x) % finalTexture.width;
        int pY = (startY+yOffset+ y) % finalTexture.height;
        
        if(pX<0){
          pX=pX + finalTexture.width;
        }
        if(pY<0){
          pY=pY+finalTexture.height;
        }
        
        // Blends by the drawn pixel's alpha: alpha 1 replaces the base pixel and alpha 0 keeps it.
        baseArray[pX + finalTexture.width * pY] = Color.Lerp(baseArray[pX + finalTexture.width * pY], combineArray[x + y * drawTexture.width], combineArray[x + y * drawTexture.width].a);
      }
    }

    finalTexture.SetPixels(baseArray);
    //Apply!
    finalTexture.Apply(false);
    return finalTexture;
  }

  public static Shader GetMaterialShader(ShaderType sType)
  {
    // Default for types with no entry; Shader.Find returns null if the named shader is not
    // available.
    string shaderName = SHADER_UNLIT_TEXTURE;
    if (shaderDict.ContainsKey(sType))
    {
      shaderName = shaderDict[sType];
    }
    var shader = UnityEngine.Shader.Find(shaderName);

    return shader;
  }

  public static Shader GetMaterialShader(ShaderInfo shaderInfo)
  {
    return GetMaterialShader(shaderInfo.Type);
  }
}
