/*
 * Tests Requirement values, RequirementController, item locking and the list helpers on
 * requirement lists. No manager is started, and every requirement is built in the test.
 * Requirements built here take a type, a subject and a value.
 */
using System.Collections.Generic;
using com.calnero.requirements;
using UnityEngine;
using Xunit;

public class RequirementTests
{
    public RequirementTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void ControllerChecksATypeWithTheGamesRequirementClassOfThatName()
    {
        var ticket = new Requirement(RequirementType.Ticket, 0, 3);

        // A ticket requirement is met here, and its text is the type name followed by the value.
        Assert.True(ticket.CheckRequirement());
        Assert.Equal("Ticket 3", ticket.ConvertString());
        // The controller picks the checker class whose name matches the requirement type.
        Assert.IsType<RequirementTicket>(new RequirementController().GetRequirementBase(RequirementType.Ticket));
    }

    [Fact]
    public void ARequirementNothingChecksIsNotMetAndLocksItsItem()
    {
        var info = new ItemInfo(1, "statue");
        info.Requirements.Add(new Requirement(RequirementType.Ticket, 0, 1));
        Assert.False(info.IsLocked());

        var npc = new Requirement(RequirementType.NPC, 4, 0);
        info.Requirements.Add(npc);

        // Adding the unmet NPC requirement locks the item, although the ticket requirement is
        // still met.
        Assert.True(info.IsLocked());
        // CheckRequirements on the item returns only the unmet requirements, here just the NPC
        // one.
        Assert.Equal(new List<Requirement> { npc }, info.CheckRequirements());
        Assert.False(info.Requirements.CheckRequirements());
        Assert.False(info.Requirements.ConsumeRequirementList());
        // An empty list counts as met.
        Assert.True(new List<Requirement>().CheckRequirements());
    }

    [Fact]
    public void AnItemIsUnlockedWithARequirementItHoldsTheSameOf()
    {
        var dress = new Dress { ItemInfo = new ItemInfo(2001, "hat") };
        dress.ItemInfo.Requirements.Add(new Requirement(RequirementType.Ticket, 0, 1));

        // The dress holds a Ticket requirement, so any Ticket unlocks it whatever its subject and
        // value; an NPC requirement does not.
        Assert.True(dress.IsUnlockedWithRequirement(new Requirement(RequirementType.Ticket, 5, 9)));
        Assert.False(dress.IsUnlockedWithRequirement(new Requirement(RequirementType.NPC, 0, 1)));
    }

    [Fact]
    public void RequirementsOrderByTypeThenSubjectThenAmount()
    {
        var list = new List<Requirement>
        {
            new Requirement(RequirementType.Skill, 2, 1),
            new Requirement(RequirementType.Level, 0, 5),
            new Requirement(RequirementType.Skill, 1, 4),
            new Requirement(RequirementType.Level, 0, 2)
        };
        list.Sort((a, b) => a.CompareTo(b));

        // Sorted by type (Level before Skill), then subject, then value: Level(0,2), Level(0,5),
        // Skill(1,4), Skill(2,1). That gives the values 2, 5, 4, 1.
        Assert.Equal(new[] { 2, 5, 4, 1 }, list.ConvertAll(r => r.Value).ToArray());
        // After sorting, GetRequirement returns the first Level, whose value is 2.
        Assert.Equal(2, list.GetRequirement(RequirementType.Level).Value);
    }
}
