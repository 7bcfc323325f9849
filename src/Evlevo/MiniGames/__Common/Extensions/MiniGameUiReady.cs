/*
 * Registers its object with the active gateway as waiting when it starts. The first time the
 * object is disabled, it reports the object ready and then destroys itself, so the report happens
 * once.
 */
using UnityEngine;
using Evlevo.MiniGames;

public class MiniGameUiReady : MonoBehaviour
{
    private MiniGameGatewayBase _gateway;
    private void OnDisable()
    {
        if(_gateway == null)
            _gateway = MiniGameManager.ActiveGateway as MiniGameGatewayBase;

        if (_gateway != null)
            _gateway.ReadyForLoading(gameObject);
        
        Destroy(this);
    }

    private void Start()
    {

        if(_gateway == null)
            _gateway = MiniGameManager.ActiveGateway as MiniGameGatewayBase;

        _gateway.WaitForLoading(gameObject);

    }
}
