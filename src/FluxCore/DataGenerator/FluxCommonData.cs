using FluxCore.DataGenerator;
using System.Collections.Generic;

/// <summary>
/// The player data document "Common": the player's name, gender, level, currencies and unlocked rooms.
/// </summary>
public class FluxCommonData
{
    public string EvlevoName;
    public int Gender;
    public int Level = 1;
    public int Experience;
    public int Coin;
    public int Diamond;
    public int StylePoint;
    public int DecorationValue;
    // The player's energy (-1: never set, a new player starts full).
    public int Energy = -1;
    public List<int> BestSkills = new List<int>();
    // Paid store purchases (FluxPaymentManager).
    public int TotalPayment;
    public Dictionary<string, FluxUnlockedRoomInfoData> UnlockedRooms = new Dictionary<string, FluxUnlockedRoomInfoData>();
    // Seconds since 1970 of the last save (0: never saved).
    public double LastUpdateTime;
}
