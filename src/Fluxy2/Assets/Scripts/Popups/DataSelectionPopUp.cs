/*
 * Lets the player choose between a local save ("On this Device") and a remote save ("In the
 * Cloud") when switching or merging a vendor login. Init casts the incoming data to PopUpData and
 * keeps it in _data, which every button callback reads later. It fills the description from a
 * localized string and wires the close and info buttons. It then fills both DataChoise widgets
 * with callbacks that lead, directly or through a ConfirmationPopUp, to logging the choice,
 * destroying this pop-up and calling chooseFunction. The isSwitch flag selects the description
 * text and which choices need confirmation.
 */
using System;
using FluxCore;
using com.calnero.localization;

public class DataSelectionPopUp : PopUpBase
{
    /// <summary>
    /// chooseFunction receives the bool produced by the chosen DataChoise. onCancel is invoked when
    /// the close button is pressed. local and remote are the two data sets shown side by side.
    /// </summary>
    public class PopUpData : PopUpDataBase
    {
        public System.Action<bool> chooseFunction;
        public VendorType vendorType;
        public bool isSwitch;
        public FluxCommonData remote;
        public FluxCommonData local;
        public System.Action onCancel;
    }

    public UIButton closeButton;
    public UILabel Description;
    public UILabel Header;
    public UIButton infoButton;
    public DataChoise localDataChoise;
    public DataChoise remoteDataChoise;

    /// <summary>
    /// Set once in Init and read by every click callback below, so all of them see the data this
    /// pop-up was opened with.
    /// </summary>
    private PopUpData _data;

    public static void CreatePopUp(PopUpMeta selectionPopUpMeta)
    {
        ManagerBase<PopUpManager>.Instance.CreatePopUp("DataSelectionPopUp", selectionPopUpMeta);
    }

    protected override void Init()
    {
        base.Init();
        _data = popUpData as PopUpData;
        // Without data of this type, the error is logged and no buttons or choices are wired, so
        // the pop-up stays open with nothing bound.
        if (_data == null)
        {
            SingletonComponent<LogManager>.Instance.logError("PopUpData must be set", LogPriority.Low, "DataSelectionPopUp", "Init");
            return;
        }

        // The isSwitch flag picks the switch or merge description key. The VendorName placeholder
        // is filled with the result of FluxUtils.stringArrayToString for "vendorType", "." and the
        // vendor enum name.
        Description.text = SingletonComponent<LocalizationManager>.Instance.GetLocalizedString(_data.isSwitch ? "ui.popup.dataselection.description.switch" : "ui.popup.dataselection.description.merge", "VendorName", FluxUtils.stringArrayToString("vendorType", ".", _data.vendorType.ToString()));

        // Closing logs a cancel action and runs the caller's onCancel before the pop-up is
        // destroyed. Neither save is chosen.
        EventDelegate.Add(closeButton.onClick, () =>
        {
            SingletonComponent<LogManager>.Instance.logAction(
                    VendorTypeExtensions.GetLogReason(_data.vendorType, _data.isSwitch ? LoginType.MERGE : LoginType.SWITCH, EvlevoVendorAction.ChooseGame, EvlevoVendorSubAction.CancelSelect)
                );
            _data.onCancel.Invoke();
            CloseButtonClicked();
        });

        EventDelegate.Add(infoButton.onClick, InfoButtonClicked);

        localDataChoise.Fill("On this Device", _data.local, true, (isOk) =>
        {
            // In merge mode, choosing the local save needs a confirmation dialog first. Declining
            // it only closes the dialog and leaves this selection pop-up open for another choice.
            if (!_data.isSwitch)
            {
                ConfirmationPopUp.CreatePopUp(
                    new PopUpMeta
                    {
                        Data = new ConfirmationPopUp.PopUpData
                        {
                            Title = "ui.popup.merge.confirm.title",
                            Message = "ui.popup.merge.confirm.description",
                            AcceptText = "ui.popup.merge.confirm.accept",
                            AcceptDelegate = new EventDelegate(() =>
                            {
                                SingletonComponent<LogManager>.Instance.logAction(
                                    VendorTypeExtensions.GetLogReason(_data.vendorType, LoginType.MERGE, EvlevoVendorAction.ChooseGame, EvlevoVendorSubAction.LocalSelect)
                                );
                                // This pop-up is destroyed before chooseFunction runs, and the
                                // confirmation dialog closes itself because CloseOnAccept defaults
                                // to true.
                                DestroyPopup();
                                _data.chooseFunction(isOk);
                            }),
                            DeclineText = "ui.popup.merge.confirm.reject",
                        }
                    }
                );
            }
            else
            {
                // In switch mode, the local choice is applied at once without confirmation. Here
                // chooseFunction runs before the pop-up is destroyed, the reverse of the confirmed
                // paths.
                SingletonComponent<LogManager>.Instance.logAction(
                    VendorTypeExtensions.GetLogReason(_data.vendorType, LoginType.MERGE, EvlevoVendorAction.ChooseGame, EvlevoVendorSubAction.LocalSelect)
                );
                _data.chooseFunction(isOk);
                DestroyPopup();
            }

        });

        remoteDataChoise.Fill("In the Cloud", _data.remote, false, (isOk) =>
        {
            // The remote choice always asks for confirmation. Only the texts and the logged login
            // type differ between switch and merge mode.
            if (_data.isSwitch)
            {
                ConfirmationPopUp.CreatePopUp(new PopUpMeta
                {
                    Data = new ConfirmationPopUp.PopUpData
                    {
                        Title = "ui.popup.switch.confirm.title",
                        Message = "ui.popup.switch.confirm.description",
                        AcceptText = "ui.popup.switch.confirm.accept",
                        AcceptDelegate = new EventDelegate(() =>
                        {
                            SingletonComponent<LogManager>.Instance.logAction(
                                    VendorTypeExtensions.GetLogReason(_data.vendorType, LoginType.SWITCH, EvlevoVendorAction.ChooseGame, EvlevoVendorSubAction.RemoteSelect)
                                );
                            DestroyPopup();
                            _data.chooseFunction(isOk);
                        }),
                        DeclineText = "ui.popup.switch.confirm.reject",
                    }
                });
            }
            else
            {
                ConfirmationPopUp.CreatePopUp(new PopUpMeta
                {
                    Data = new ConfirmationPopUp.PopUpData
                    {
                        Title = "ui.popup.merge.confirm.title",
                        Message = "ui.popup.merge.confirm.description",
                        AcceptText = "ui.popup.merge.confirm.accept",
                        AcceptDelegate = new EventDelegate(() =>
                        {
                            SingletonComponent<LogManager>.Instance.logAction(
                                VendorTypeExtensions.GetLogReason(_data.vendorType, LoginType.MERGE, EvlevoVendorAction.ChooseGame, EvlevoVendorSubAction.RemoteSelect)
                            );
                            DestroyPopup();
                            _data.chooseFunction(isOk);
                        }),
                        DeclineText = "ui.popup.merge.confirm.reject",
                    }
                });
            }
        });
    }

    private void CloseButtonClicked()
    {
        DestroyPopup();
    }

    private void InfoButtonClicked()
    {
        // Opens the info pop-up on top; this selection pop-up stays open.
        ManagerBase<PopUpManager>.Instance.CreatePopUp("SelectionInfoPopUp");
    }

    private void Start()
    {
        Init();
    }
}
