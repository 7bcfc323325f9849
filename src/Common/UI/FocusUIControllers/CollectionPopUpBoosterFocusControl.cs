/*
 * Steers the collection pop-up to a booster and points a green arrow at its craft or use button.
 * FocusRoutine picks the button: an owned item gets its use button, while an unowned item or a
 * recipe gets its craft button. Recipes are first resolved to the item they produce. Each routine
 * waits a frame, scrolls the booster list to the matching entry, waits another frame, then
 * attaches the arrow under that BoosterUI so it follows the entry.
 */
using com.calnero.xml;
using FluxCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectionPopUpBoosterFocusControl : CollectionPopUpBase
{
    public CollectionPopUpBoosterFocusControl()
    {
    }

    /// <summary>
    /// Synchronous variant: it activates the first TabButton found under typeGrid and scrolls to
    /// the booster whose recipe produces itemId. It does not add an arrow.
    /// </summary>
    public void FocusCraftButton( int itemId )
    {
        CollectionController
            .typeGrid.GetComponentInChildren<TabButton>().ActivateTab();

        CollectionController
            .panels.GetComponentInChildren<BoosterUICreator>()
            .GetComponentInChildren<ScrollViewDynamicDisplayer>()
            .FocusOnItem( boosterUIGO => boosterUIGO.GetComponent<BoosterUI>().targetRecipe.producedBoosterId == itemId );
    }

    protected override IEnumerator FocusRoutine( object target )
    {
        if ( target == null )
        {
            SingletonComponent<LogManager>.Instance.logError( "Given focus target is null" );
            yield break;
        }

        if ( target is CollectibleItem )
        {
            var targetCollectibleItem = target as CollectibleItem;

            // A quantity above zero means the player already holds the booster, so the use button
            // is the target. Otherwise the craft button is.
            if ( ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity( targetCollectibleItem ) > 0 )
            {
                yield return FocusUseButtonRoutine( targetCollectibleItem );
            }
            else
            {
                yield return FocusCraftButtonRoutine( targetCollectibleItem );
            }
        }
        else if ( target is CollectibleRecipe )
        {
            // Recipes never go to the use button. They are mapped to their produced item's craft
            // button.
            yield return FocusCraftButtonRoutine( target as CollectibleRecipe );
        }
        else
        {
            SingletonComponent<LogManager>.Instance.logError( FluxUtils.stringArrayToString( "Given focus target is not type of CollectibleItem: ", target.GetType().ToString() ) );
            yield break;
        }
    }

    IEnumerator FocusCraftButtonRoutine( CollectibleRecipe targetRecipe )
    {
        // Looks up the item by the recipe's producedBoosterId and hands it to the item overload.
        yield return FocusCraftButtonRoutine( ManagerBase<CollectibleItemManager>.Instance.GetItem( targetRecipe.producedBoosterId ) );
    }

    IEnumerator FocusCraftButtonRoutine( CollectibleItem targetItem )
    {
        // The frame waits give the scroll view time to build and position entries before
        // FocusOnItem and the arrow placement read them.
        yield return new WaitForFrame( 1 );

        var toFocusBoosterUI =
            CollectionController
            .panels.GetComponentInChildren<BoosterUICreator>()
            .GetComponentInChildren<ScrollViewDynamicDisplayer>()
            .FocusOnItem( boosterUIGO => boosterUIGO.GetComponent<BoosterUI>().targetRecipe.producedBoosterId == targetItem.ItemInfo.Id )
            .GetComponentInChildren<BoosterUI>( true );

        yield return new WaitForFrame( 1 );

        // The arrow sits 0.3 units left of the craft button, points left and moves 0.1 units.
        // Parenting it to the BoosterUI keeps it with the entry while scrolling.
        PointTowardsUIFactory.CreateAnimatedGreenArrow( PointTowardsUIFactory.AnimatedType.Linear,
                                                        toFocusBoosterUI.craftButton.transform,
                                                        4f,
                                                        Vector3.zero,
                                                        Vector3.left * 0.3f,
                                                        PointTowardsUIBase.DefaultOrientation.Left )
                                     .SetAnimationMovementDistance( 0.1f )
                                     .BeChildOf( toFocusBoosterUI.transform );
    }

    IEnumerator FocusUseButtonRoutine( CollectibleItem targetItem )
    {
        yield return new WaitForFrame( 1 );

        var toFocusBoosterUI =
                    CollectionController
                       .panels.GetComponentInChildren<BoosterUICreator>()
                       .GetComponentInChildren<ScrollViewDynamicDisplayer>()
                       .FocusOnItem( boosterUIGO => boosterUIGO.GetComponent<BoosterUI>().targetRecipe.producedBoosterId == targetItem.ItemInfo.Id )
                       .GetComponentInChildren<BoosterUI>( true );

        yield return new WaitForFrame( 1 );

        // For the use button, the arrow is placed 0.22 units above and moves only 0.05 units.
        PointTowardsUIFactory.CreateAnimatedGreenArrow( PointTowardsUIFactory.AnimatedType.Linear,
                                                        toFocusBoosterUI.useBotton.transform,
                                                        4f,
                                                        Vector3.zero,
                                                        Vector3.up * 0.22f,
                                                        PointTowardsUIBase.DefaultOrientation.Left )
                                                      .SetAnimationMovementDistance( 0.05f )
                                                      .BeChildOf( toFocusBoosterUI.transform );
    }
}
