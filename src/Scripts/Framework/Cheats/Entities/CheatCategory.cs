/*
 * Groups cheats under a display name and finds them by cheat name.
 */
using System.Collections.Generic;
using System.Linq;

public class CheatCategory
{
    public CheatCategory(string name, params CheatEntityBase[] cheatEntities)
    {
        Name = name;
        Cheats = new List<CheatEntityBase>(cheatEntities);
    }

    public CheatCategory(string name, List<CheatEntityBase> cheatEntities)
    {
        Name = name;
        // Unlike the params overload, which copies the cheats into a new list, this overload keeps
        // the caller's list, so later changes to that list show up here.
        Cheats = cheatEntities;
    }

    public List<CheatEntityBase> Cheats { get; private set; }

    public string Name { get; private set; }

    public CheatEntityBase GetCheatByName(string cheatName)
    {
        // Returns the first cheat with exactly that name, or null when none matches.
        return Cheats.Find(cheat => cheat.CheatName == cheatName);
    }

    public List<string> GetCheatNames()
    {
        return Cheats.Aggregate(
            new List<string>(),
            (names, cheat) =>
            {
                names.Add(cheat.CheatName);
                return names;
            });
    }
}
