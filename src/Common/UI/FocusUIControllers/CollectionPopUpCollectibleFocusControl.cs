/*
 * Scrolls the collection pop-up so a given collectible's card row is at the top, then frames that
 * card. FocusRoutine rejects null and non-CollectibleItem targets with a logged error. It waits
 * two frames for the pop-up to lay out, activates the type tab, and searches the filled cards in
 * order for a matching ItemId. Only the first match is used. If none matches, nothing moves.
 */
using com.calnero.xml;
using FluxCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CollectionPopUpCollectibleFocusControl : CollectionPopUpBase
{
    public CollectionPopUpCollectibleFocusControl()
    {
    }

    protected override IEnumerator FocusRoutine( object target )
    {
        if ( target == null )
        {
            SingletonComponent<LogManager>.Instance.logError( "Given focus target is null" );
            yield break;
        }

        if ( target is CollectibleItem == false )
        {
            SingletonComponent<LogManager>.Instance.logError( FluxUtils.stringArrayToString( "Given focus target is not type of CollectibleItem: ", target.GetType().ToString() ) );
            yield break;
        }

        var targetItem = target as CollectibleItem;
        // Two frames let the content filler create its cards before relatedCards is read.
        yield return new WaitForFrame( 2 );

        CollectionController.typeGrid.GetComponentInChildren<TypeButtonController>()
            .GetComponent<TabButton>().ActivateTab();

        var CollectionContentFiller = CollectionController.panels.GetComponentInChildren<CollectionContentFiller>();

        for ( int j = 0, end = CollectionContentFiller.relatedCards.Count; j < end; ++j )
        {
            var card = CollectionContentFiller.relatedCards[j].GetComponent<CollectionInfoCardController>();
            if ( card.ItemId == targetItem.ItemInfo.Id )
            {
                int columns = CollectionContentFiller.GetComponentInChildren<UITable>().columns;

                // Cards fill the table row by row, so the row is the index divided by the column
                // count. For example, index 7 with 3 columns is row 2.
                int rowIndex = j / columns;

                float cellHeight = card.GetComponentInChildren<UISprite>().height;
                UIPanel myPanel = CollectionContentFiller.GetComponentInChildren<UIPanel>();
                // The panel position and clipOffset shift by equal and opposite amounts. The
                // content scrolls while the clip window stays put. With a cell height of 505 and
                // row 2, the panel moves to y=1010 and the clipOffset to -1010.
                myPanel.transform.localPosition = new Vector3( 0, cellHeight * rowIndex, 0 );
                myPanel.clipOffset = new Vector2( 0, cellHeight * rowIndex * -1 );

                Transform parentForFrameSprite = card.transform;
                Transform registerParentOfFrameInClipping = CollectionContentFiller.GetComponentInChildren<UIScrollView>().transform;
                // The frame is built on the card, then re-parented under the scroll view so it is
                // clipped and scrolled with the content.
                PointTowardsUIFactory.CreateBasicFrame( parentForFrameSprite, new SpritePath( @"MainUI", "9Slice/ShowMeFrame" ), new Vector2( 480f, 505f ), 5f )
                                     .BeChildOf( registerParentOfFrameInClipping );
                break;
            }
        }
    }
}
