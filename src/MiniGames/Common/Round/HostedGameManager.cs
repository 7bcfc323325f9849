using UnityEngine;

namespace MiniGames
{
    /// <summary>
    /// A timed game as its host runs it: the game running now (Instance), the gateway on its object, the settings
    /// the gateway loads, and the continue offer the gateway holds.
    /// </summary>
    public abstract class HostedGameManager<TManager, TGateway, TSetting> : TimedGameManager
        where TManager : HostedGameManager<TManager, TGateway, TSetting>
        where TGateway : class, IMiniGameGateway<TSetting, IMiniGameScore>
        where TSetting : class
    {
        private TGateway _gateway;
        private TSetting _settings;

        public static TManager Instance { get; private set; }

        public static TGateway gateway
        {
            get
            {
                if (Instance._gateway == null)
                {
                    Instance._gateway = Instance.GetComponent<TGateway>();
                }
                return Instance._gateway;
            }
        }

        public static TSetting settings
        {
            get
            {
                if (Instance._settings == null)
                {
                    Instance._settings = gateway.LoadSettings();
                }
                return Instance._settings;
            }
        }

        protected override bool haveOffer
        {
            get { return gateway.haveOffer; }
        }

        protected virtual void Awake()
        {
            Instance = (TManager)this;
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
