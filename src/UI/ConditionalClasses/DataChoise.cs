/*
 * Shows one saved-data option (level, coins, diamonds and last-played time) and reports the choice
 * through a callback.
 */
using com.calnero.xml;
using FluxCore.Adaptors;
using System;
using UnityEngine;

public class DataChoise : MonoBehaviour
{
    public UILabel Coin;
    public UILabel Diamond;
    public UILabel LastPlayed;
    public UILabel LastPlayedTitle;
    public UILabel Level;
    public UIBasicSprite sourceIcon;
    [SerializeField]
    TimeDifferenceUI _countdown;
    public UILabel Title;
    public UIButton useButton;

    public DataChoise()
    {
    }

    public void Fill( string title, FluxCommonData data, bool isLocal, Action<bool> chooseFunction )
    {
        Level.text = data.Level.ToString();
        Coin.text = data.Coin.ToString();
        Title.text = title;
        Diamond.text = data.Diamond.ToString();

        if ( isLocal )
        {
            // Local data shows no last-played row, so both labels are cleared.
            LastPlayedTitle.text = string.Empty;
            LastPlayed.text = string.Empty;
        }
        else
        {
            // A non-positive LastUpdateTime means no recorded play, so a fixed text is shown
            // instead of a timer.
            if ( data.LastUpdateTime <= 0 )
            {
                LastPlayed.text = "ui.popup.dataselection.never";
            }
            else
            {
                _countdown.gameObject.SetActive( true );

                if ( _countdown.gameObject.activeSelf )
                {
                    _countdown.SetDisplayFormat( "ui.popup.dataselection.countup" );
                    // Counts up from the last update time, converted from seconds, using the given
                    // display format.
                    _countdown.SetCountUp( TimeUtils.SecondsToDateTime( ( long ) data.LastUpdateTime ), 10 );
                }
            }
        }

        // The callback receives isLocal, which tells the caller which of the two options was
        // picked.
        EventDelegate.Add( useButton.onClick, () => chooseFunction( isLocal ) );
    }
}
