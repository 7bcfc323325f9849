/*
 * Sets this object's UISprite at start to a score icon from the MiniGamesUI atlas, chosen by game.
 */
using com.calnero.xml;
using FluxCore;
using UnityEngine;

public class MiniGameScoreIcon : MonoBehaviour
{
    public Minigame RelatedGame;
    
    void Start()
    {
        // Sets score sprite
        string path = "ScoreIcon/";

        // RelatedGame wins over the active game. FruitCutter yields ScoreIcon/FruitCutter; if
        // neither is set, the error is logged and ScoreIcon/Default is used.
        if (RelatedGame != Minigame.None)
            path += RelatedGame.ToString();
        else if (MiniGameManager.ActiveGameName != Minigame.None)
            path += MiniGameManager.ActiveGameName;
        else
        {
            LogManager.Instance.logError("[MiniGameScoreIcon] RelatedGame or MiniGameManager.ActiveGameName must be set");
            path = "ScoreIcon/Default";
        }
        AtlasManager.Instance.SetSprite(GetComponent<UISprite>(), new SpritePath("MiniGamesUI", path));
    }
}
