/*
 * Builds the editor's folder paths as strings by concatenating fixed segments, each ending in a
 * forward slash (Path.AltDirectorySeparatorChar). Most are project-relative, rooted at
 * "Assets/ExternalAssets/", and chain on one another; for example, CharacterModelFolderPath
 * expands to ArtPath + "3D/Character/Models/". ProjectPath and ToolsPath are absolute paths
 * derived from Application.dataPath, while RefAtlasPath has no "Assets" prefix at all.
 */
using System.IO;
using UnityEngine;

public class DirectoryUtilities : ScriptableObject
{
	public static string ProjectPath
	{
		// Application.dataPath ends in the Assets folder, so removing the "Assets" text leaves the
		// project root with its trailing slash, e.g. "/work/Game/Assets" becomes "/work/Game/".
		get { return Application.dataPath.Replace("Assets", string.Empty); }
	}

	public static string ToolsPath
	{
		// Absolute, unlike the ExternalAssets-based paths: the project root followed by "Tools/".
		get { return ProjectPath + "Tools" + Path.AltDirectorySeparatorChar; }
	}

	public static string ExternalAssetPath
	{
		get { return "Assets" + Path.AltDirectorySeparatorChar + "ExternalAssets" + Path.AltDirectorySeparatorChar; }
	}

	public static string BundlePath
	{
		get { return ExternalAssetPath + "Assetbundles" + Path.AltDirectorySeparatorChar; }
	}

	public static string BundleIosPath
	{
		get { return BundlePath + "iOS" + Path.AltDirectorySeparatorChar; }
	}

	public static string BundleAndroidPath
	{
		get { return BundlePath + "Android" + Path.AltDirectorySeparatorChar; }
	}

	public static string XmlPath
	{
		get { return ExternalAssetPath + "XML" + Path.AltDirectorySeparatorChar; }
	}

	public static string XmlUtilPath
	{
		get { return ExternalAssetPath + "XMLUtil" + Path.AltDirectorySeparatorChar; }
	}

	public static string AtlasPath
	{
		get { return ExternalAssetPath + "Atlases" + Path.AltDirectorySeparatorChar; }
	}

	public static string RefAtlasPath
	{
		// Relative to the project root only, with no "Assets/" in front, so it resolves against
		// whatever base the caller combines it with.
		get { return "ReferenceAtlases" + Path.AltDirectorySeparatorChar; }
	}

	public static string ArtPath
	{
		get { return ExternalAssetPath + "Art" + Path.AltDirectorySeparatorChar; }
	}

	public static string SoundPath
	{
		get { return ExternalAssetPath + "Sounds" + Path.AltDirectorySeparatorChar; }
	}

	public static string SpritePath
	{
		get { return ArtPath + "Sprites" + Path.AltDirectorySeparatorChar; }
	}

	public static string ThumbnailPath
	{
		get { return ArtPath + "Thumbnails" + Path.AltDirectorySeparatorChar; }
	}

	public static string ThumbnailSourcePath
	{
		get { return ArtPath + "ThumbnailSource" + Path.AltDirectorySeparatorChar; }
	}

	public static string TexturePackerPath
	{
		get { return ArtPath + "TexturePackerProjects" + Path.AltDirectorySeparatorChar; }
	}

	public static string ModelRootFolderPath
	{
		// ModelRootFolderPath, TextureRootFolderPath and Root3DPath all resolve to the same
		// "Assets/ExternalAssets/Art/3D/" folder.
		get { return ArtPath + "3D" + Path.AltDirectorySeparatorChar; }
	}

	public static string TextureRootFolderPath
	{
		get { return ArtPath + "3D" + Path.AltDirectorySeparatorChar; }
	}

	public static string ParticlesRootFolderPath
	{
		get { return ExternalAssetPath + "Particles" + Path.AltDirectorySeparatorChar; }
	}

	public static string CharacterPath
	{
		get { return ModelRootFolderPath + "Character" + Path.AltDirectorySeparatorChar; }
	}

	public static string DecorationPath
	{
		get { return ModelRootFolderPath + "Decorations" + Path.AltDirectorySeparatorChar; }
	}

	public static string TilesPath
	{
		// Two segments are appended here, giving
		// "Assets/ExternalAssets/Art/3D/WallFloor/Textures/"; the wall and floor tile folders sit
		// under it.
		get { return ModelRootFolderPath + "WallFloor" + Path.AltDirectorySeparatorChar + "Textures" + Path.AltDirectorySeparatorChar; }
	}

	public static string WallpaperPath
	{
		get { return TilesPath + "WallTiles" +  Path.AltDirectorySeparatorChar; }
	}

	public static string FloorTilesPath
	{
		get { return TilesPath + "FloorTiles" + Path.AltDirectorySeparatorChar; }
	}

	public static string FarmPath
	{
		get { return ModelRootFolderPath + "Farm" + Path.AltDirectorySeparatorChar; }
	}

	public static string DecorationModelOptimizedPath
	{
		get { return DecorationPath + "Models" + Path.AltDirectorySeparatorChar + "Optimized" + Path.AltDirectorySeparatorChar; }
	}

	/// <summary>
	/// Uses CharacterModelFolderPath, which is declared below; order in the file doesn't matter
	/// because each getter is evaluated on access, giving
	/// ".../3D/Character/Models/CustomizableItems/".
	/// </summary>
	public static string CustomizableItemModelFolderPath
	{
		get { return CharacterModelFolderPath + "CustomizableItems" + Path.AltDirectorySeparatorChar; }
	}

	public static string CharacterModelFolderPath
	{
		get { return CharacterPath + "Models" + Path.AltDirectorySeparatorChar; }
	}

	public static string MaterialRootPath
	{
		get { return ExternalAssetPath + "Materials" + Path.AltDirectorySeparatorChar; }
	}

	public static string Root3DPath
	{
		get { return ArtPath+"3D"+Path.AltDirectorySeparatorChar; }
	}

	public static string SdTextureRootPath
	{
		get { return ArtPath+"SD"+Path.AltDirectorySeparatorChar; }
	}

	public static string AssetsPath
	{
		get { return "Assets" + Path.AltDirectorySeparatorChar; }
	}

	public static string ResourcesPath
	{
		get { return AssetsPath + "Resources" + Path.AltDirectorySeparatorChar; }
	}

	public static string FirstTimeXmlPath
	{
		// Lies under Resources, so files here sit where Unity's Resources loading can reach them:
		// "Assets/Resources/FirstTimeLoad/Rooms/".
		get { return ResourcesPath + "FirstTimeLoad" + Path.AltDirectorySeparatorChar + "Rooms" + Path.AltDirectorySeparatorChar; }
	}
}
