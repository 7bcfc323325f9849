/*
 * Shows the amount and sprite of a purchased package. Create queues it at payment-result priority,
 * with the package and sprite path as data. Start is a coroutine: it initializes the base and
 * validates the data. It then sets the amount, waits for the sprite's atlas to load and assigns
 * the sprite. OnDestroy releases that atlas.
 */
using System.Collections;
using FluxCore;
using UnityEngine;
using com.calnero.xml;
using Core.Model;

public class PaymentSuccessPopUp : PopUpBase
{
    public class PopUpData : PopUpDataBase
    {
        public SpritePath PackageSpritePath;
        public Package PaymentPackage;
    }

    [SerializeField]
    private UITable infoAlignTable;

    [SerializeField]
    private UIButton okayButton;

    [SerializeField]
    private UILabel packageAmount;

    [SerializeField]
    private UISprite packageSprite;

    public static void Create(Package package, SpritePath path)
    {
        var meta = new PopUpMeta
        {
            Priority = PopUpMeta.PriorityPaymentResult,
            Data = new PopUpData
            {
                PaymentPackage = package,
                PackageSpritePath = path
            }
        };
        ManagerBase<PopUpManager>.Instance.CreatePopUp("PaymentSuccessPopUp", meta);
    }
    
    private IEnumerator Start()
    {
        Init();

        var data = popUpData as PopUpData;

        if (data == null)
        {
            LogManager.Instance.logError("PopUpData must be defined", LogPriority.Critical);
            yield break;
        }

        EventDelegate.Add(okayButton.onClick, ClosePopUpAnimation);

        // Only the first item of the package is shown; an amount of 5 reads "x5".
        packageAmount.text = "x" + data.PaymentPackage.items[0].amount;

        // The coroutine waits here until the atlas is loaded, because SetSprite needs it.
        yield return StartCoroutine(ManagerBase<AtlasManager>.Instance.LoadAtlas(packageSprite, data.PackageSpritePath.AtlasName));

        ManagerBase<AtlasManager>.Instance.SetSprite(packageSprite, data.PackageSpritePath, () =>
        {
            // The sprite's size may change, so it is resized to pixel-perfect and the table is
            // laid out again.
            packageSprite.MakePixelPerfect();
            infoAlignTable.Reposition();
        });

        // Lays out the table right away as well, not only in the sprite callback.
        infoAlignTable.Reposition();
    }

    protected override void OnDestroy()
    {
        // Releases the atlas before the base teardown runs.
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(packageSprite);
        base.OnDestroy();
    }
}
