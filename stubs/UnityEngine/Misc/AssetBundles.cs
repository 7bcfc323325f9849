// Stand-in for the Unity engine: asset bundles and downloads (no bundle is ever loaded: a bundle is blank, and an asset asked of it is a blank placeholder).
using System;
using System.Web;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public bool Contains(string name)
        {
            return false;
        }

        public string[] GetAllAssetNames()
        {
            return new string[0];
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(GameObject));
        }

        // Art is not shipped: the asset asked for is a blank placeholder of its type (a model with an empty mesh, skinned
        // and static, and no bones, a material with a blank texture, a text of an empty JSON list: the bone names of a
        // blank model).
        public Object LoadAsset(string name, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject model = GameObject.CreateAsset(name);
                model.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
                model.AddComponent<MeshFilter>().sharedMesh = new Mesh();
                model.AddComponent<MeshRenderer>();
                return model;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return GameObject.CreateAsset(name).AddComponent(type);
            }
            var asset = type == typeof(TextAsset) ? new TextAsset("[]") : (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            if (asset is Material material)
            {
                material.mainTexture = new Texture2D(2, 2) { name = name };
            }
            return asset;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    // Nothing is downloaded: the request is done at once and its bundle is blank.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
        }

        public string url { get; private set; }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null)
                {
                    bundle = new AssetBundle { name = url };
                }
                return bundle;
            }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        // No network here: every download ends at once, failed, with no texture.
        public string error
        {
            get { return "no network in the engine stand-in: " + url; }
        }

        public Texture2D texture
        {
            get { return null; }
        }

        // Like Unity: spaces become '+', other reserved characters %xx in lower case.
        public static string EscapeURL(string s)
        {
            return HttpUtility.UrlEncode(s);
        }

        public void Dispose()
        {
        }
    }

    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }

        // There is no cache, so clearing it always succeeds.
        public static bool CleanCache()
        {
            return true;
        }
    }
}
