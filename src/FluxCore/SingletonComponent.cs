using UnityEngine;

namespace FluxCore
{
    /// <summary>
    /// The one object of T in the game: Instance finds it, or creates it on a game object of its own that is kept
    /// across scene loads.
    /// </summary>
    public class SingletonComponent<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Object.FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject singletonObject = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(singletonObject);
                        instance = singletonObject.AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        public static bool IsManagerActive()
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>();
            }
            return instance != null;
        }
    }
}
