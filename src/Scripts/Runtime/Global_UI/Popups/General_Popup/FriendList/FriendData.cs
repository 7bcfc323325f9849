/*
 * Holds one friend's display data; the constructor copies the given skill list into the object's
 * own list, so later changes to the caller's list do not carry over, and passing a null list
 * throws.
 */
using FluxCore;
using System.Collections.Generic;

public class FriendData
{
    public FriendType fType;
    public string Name;
    public string RealName;
    public int HomeValue;
    public int StylePoint;
    public int Experience;
    public List<int> TopSkills = new List<int>();

    public FriendData(FriendType fType, string Name, string RealName, int HomeValue, int StylePoint, int Experience, List<int> TopSkills)
    {
        this.fType = fType;
        this.Name = Name;
        this.RealName = RealName;
        this.HomeValue = HomeValue;
        this.StylePoint = StylePoint;
        this.Experience = Experience;
        this.TopSkills.AddRange(TopSkills);
    }
}
