/*
 * Switches the home-menu inbox between the Facebook, Google Play and Game Center objects and a
 * single Facebook invite object, based on whether the Facebook social API reports itself active.
 * Start calls Init from the base class and then RefreshUI. Subscribe hooks RefreshUI to the
 * Facebook login-success event, so a later login flips the buttons, and CancelSubscription unhooks
 * it.
 */
using UnityEngine;

public class InboxButtonContainer : SubscriberBase, ISubscriber
{
    [SerializeField]
    private GameObject _facebook;
    [SerializeField]
    private GameObject _googlePlay;
    [SerializeField]
    private GameObject _gameCenter;
    [SerializeField]
    private GameObject _facebookInvite;

    private void Start()
    {
        this.Init();
        RefreshUI();
    }
    

    private void RefreshUI()
    {
        if (FluxCore.SingletonComponent<SocialApiManager>.Instance.
            getSocialApi(VendorType.Facebook).IsActive)
        {
            this.ActivateInviteMode(true);
        }
        else
        {
            this.ActivateInviteMode(false);
        }
    }

    /// <summary>
    /// Passing true shows only the invite object and hides the Facebook and Google Play objects;
    /// false does the opposite.
    /// </summary>
    public void ActivateInviteMode(bool activate)
    {
        _facebook.SetActive(!activate);
        _googlePlay.SetActive(!activate);
        if (_gameCenter != null) _gameCenter.SetActive(!activate);
        _facebookInvite.SetActive(activate);

        if (_gameCenter != null)
        {
            _gameCenter.SetActive(false);
        }
    }

    public void InviteFacebookFriends()
    {
        FluxCore.SingletonComponent<SocialApiManager>.Instance.facebook.Invite();
    }

    public void Subscribe()
    {
        FluxCore.SingletonComponent<SocialApiManager>.Instance.getSocialApi(VendorType.Facebook).OnLoginSuccess += RefreshUI;
    }

    
    public void CancelSubscription()
    {
        // The manager's Instance is touched only while the manager is still active.
        if (FluxCore.SingletonComponent<SocialApiManager>.IsManagerActive())
        {
            FluxCore.SingletonComponent<SocialApiManager>.Instance.getSocialApi(VendorType.Facebook).OnLoginSuccess -= RefreshUI;
        }
    }
}
