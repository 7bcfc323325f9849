/*
 * Turns a reason name into a numeric log code for the game that MiniGameManager reports as active.
 * Each supported game has its own table keyed by the reason texts, and the pause screen passes the
 * result straight to LogManager.
 */
using System;
using System.Collections.Generic;

public static class MiniGameLogHelper
{

    /// <summary>
    /// Each constant's text is the table key, so callers can pass the constant or the same literal,
    /// as MiniGamePauseUI does.
    /// </summary>
    public const String COMPLETE = "COMPLETE";
    public const String COMPLETE_QUIT = "COMPLETE_QUIT";
    public const String COMPLETE_RESTART = "COMPLETE_RESTART";
    public const String COMPLETE_REWARD_CLAIM = "COMPLETE_REWARD_CLAIM";
    public const String COMPLETE_REWARD_CLAIM_CONTINUE = "COMPLETE_REWARD_CLAIM_CONTINUE";
    public const String COMPLETE_TUTORIAL_WATCH = "COMPLETE_TUTORIAL_WATCH";
    public const String ENTER_PLAY = "ENTER_PLAY";
    public const String ENTER_QUIT = "ENTER_QUIT";
    public const String ENTER_TUTORIAL_ACCEPT = "ENTER_TUTORIAL_ACCEPT";
    public const String PAUSE = "PAUSE";
    public const String PAUSE_QUIT = "PAUSE_QUIT";
    public const String PAUSE_QUIT_CANCEL = "PAUSE_QUIT_CANCEL";
    public const String PAUSE_QUIT_CONFIRM = "PAUSE_QUIT_CONFIRM";
    public const String PAUSE_RESUME = "PAUSE_RESUME";
    
    /// <summary>
    /// Only MemoryCardFlip, MemoryTictakToe and FruitCutter have tables, and each table holds the
    /// same fourteen reasons. Ordinal comparison makes lookups case-sensitive, so "pause" finds
    /// nothing.
    /// </summary>
    private static readonly Dictionary<Minigame, Dictionary<string, int>> _reasonCodes = new Dictionary<Minigame, Dictionary<string, int>>
    {
        {Minigame.MemoryCardFlip,      new Dictionary<string, int>(StringComparer.Ordinal)
        {
            { ENTER_PLAY,                       5101010 },
            { ENTER_QUIT,                       5101020 },
            { ENTER_TUTORIAL_ACCEPT,            5101030 },
            
            { COMPLETE,                         5102000 },
            { COMPLETE_REWARD_CLAIM,            5102010 },
            { COMPLETE_REWARD_CLAIM_CONTINUE,   5102020 },
            
            { PAUSE,                            5103010 },
            { PAUSE_QUIT,                       5103020 },
            { PAUSE_QUIT_CONFIRM,               5103030 },
            { PAUSE_QUIT_CANCEL,                5103040 },
            { PAUSE_RESUME,                     5103050 },
            
            { COMPLETE_RESTART,                 5102030 },
            { COMPLETE_QUIT,                    5102040 },
            { COMPLETE_TUTORIAL_WATCH,          5102050 },
        }},
        
        {Minigame.MemoryTictakToe,      new Dictionary<string, int>(StringComparer.Ordinal)
        {
            { ENTER_PLAY,                       5201010 },
            { ENTER_QUIT,                       5201020 },
            { ENTER_TUTORIAL_ACCEPT,            5201030 },
            
            { COMPLETE,                         5202000 },
            { COMPLETE_REWARD_CLAIM,            5202010 },
            { COMPLETE_REWARD_CLAIM_CONTINUE,   5202020 },
            
            { PAUSE,                            5203010 },
            { PAUSE_QUIT,                       5203020 },
            { PAUSE_QUIT_CONFIRM,               5203030 },
            { PAUSE_QUIT_CANCEL,                5203040 },
            { PAUSE_RESUME,                     5203050 },
            
            { COMPLETE_RESTART,                 5202030 },
            { COMPLETE_QUIT,                    5202040 },
            { COMPLETE_TUTORIAL_WATCH,          5202050 },
        }},
        
        {Minigame.FruitCutter,          new Dictionary<string, int>(StringComparer.Ordinal)
        {
            { ENTER_PLAY,                       5301010 },
            { ENTER_QUIT,                       5301020 },
            { ENTER_TUTORIAL_ACCEPT,            5301030 },
            
            { COMPLETE,                         5302000 },
            { COMPLETE_REWARD_CLAIM,            5302010 },
            { COMPLETE_REWARD_CLAIM_CONTINUE,   5302020 },
            
            { PAUSE,                            5303010 },
            { PAUSE_QUIT,                       5303020 },
            { PAUSE_QUIT_CONFIRM,               5303030 },
            { PAUSE_QUIT_CANCEL,                5303040 },
            { PAUSE_RESUME,                     5303050 },
            
            { COMPLETE_RESTART,                 5302030 },
            { COMPLETE_QUIT,                    5302040 },
            { COMPLETE_TUTORIAL_WATCH,          5302050 },
        }}
    };
    
    public static int GetReasonCode(string reason)
    {
        // Both lookups must succeed: with FruitCutter active, "PAUSE" returns 5303010. A game
        // without a table or an unknown reason returns 0, and MiniGamePauseUI logs that 0
        // unchanged.
        if (_reasonCodes.TryGetValue(MiniGameManager.ActiveGameName, out var subDict) && subDict.TryGetValue(reason, out int resultCode))
        {
            return resultCode;
        }
        return 0;
    }
}
