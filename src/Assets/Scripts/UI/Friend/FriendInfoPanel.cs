/*
 * Panel shown for a visited friend with the name, relation progress and title, and a passport
 * button. Init must get a non-empty id and a character object; otherwise it returns without
 * changes and the passport click does nothing. Start makes sure a button exists, adding a child
 * UIButton if none was assigned. It then wires that button to open the EvlevoPassport popup, which
 * follows the friend's character.
 */
using FluxCore;
using FluxCore.Social;
using UnityEngine;

public class FriendInfoPanel : MonoBehaviour
{
    private GameObject friendCharacter;
    private string friendId;

    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private UIButton passportButton;

    [SerializeField]
    private RelationProgressUI relationProgress;

    [SerializeField]
    private RelationTitleUI relationTitle;

    public void Init(string fId, GameObject fCharacter)
    {
        if (string.IsNullOrEmpty(fId) || fCharacter == null)
        {
            return;
        }

        friendId = fId;
        friendCharacter = fCharacter;

        // A custom name is shown localized; without one, the name comes from the Common user data
        // of the friend being visited.
        var customName = ManagerBase<CustomEvlevoManager>.Instance.GetCustomEvlevoName(friendId);
        if (nameLabel != null && string.IsNullOrEmpty(customName))
        {
            nameLabel.text = ManagerBase<VisitManager>.Instance.activeFriendUserData.GetUserData<FluxCommonData>("Common").EvlevoName;
        }
        else if (nameLabel != null)
        {
            nameLabel.text = SingletonComponent<com.calnero.localization.LocalizationManager>.Instance.GetLocalizedString(customName);
        }

        // NPCs hide the relation widgets; other friends initialize them with the friend id.
        if (ManagerBase<CustomEvlevoManager>.Instance.npcCollection.IsNpc(friendId))
        {
            if (relationProgress != null)
                relationProgress.gameObject.SetActive(false);
            if (relationTitle != null)
                relationTitle.gameObject.SetActive(false);
        }
        else
        {
            if (relationProgress != null)
                relationProgress.Init(friendId);
            if (relationTitle != null)
                relationTitle.Init(friendId);
        }
    }

    private void OnPassportClick()
    {
        if (string.IsNullOrEmpty(friendId) || friendCharacter == null)
        {
            return;
        }

        var data = new EvlevoIdCardUI.PopUpData();
        data.TargetNpc = friendCharacter;
        data.CardInfo = new EvlevoIdCardInfo(friendId, SingletonComponent<FriendManager>.Instance.GetFriend(friendId).CommonData);
        var popUpMeta = new PopUpMeta();
        popUpMeta.Data = data;
        // The popup follows the character's transform with a vertical offset of 0.61 and a locked
        // Y offset of 0.22.
        popUpMeta.PreProcess = (GameObject popUpObj) =>
        {
            popUpObj.AddComponent<UIFollowTarget>().SetTarget(friendCharacter.transform)
                .SetFollowOffset(Vector2.up * 0.61f)
                .SetLockYOffset(Vector2.up * 0.22f)
                .lockInY = true;
        };
        ManagerBase<PopUpManager>.Instance.CreatePopUp("EvlevoPassport", popUpMeta);
    }

    private void Start()
    {
        if (passportButton == null)
        {
            passportButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>();
        }
        EventDelegate.Add(passportButton.onClick, OnPassportClick);
    }
}
