using UnityEngine;

namespace FluxCore
{
    /// <summary>
    /// Brings up the game's connection: once enabled it connects the FluxManager to the server.
    /// </summary>
    public class ConnectionManager : SingletonComponent<ConnectionManager>
    {
        private void Start()
        {
            FluxManager.Instance.Connect();
        }
    }
}
