/*
 * Chooses which drops occur: it sorts the list in place by Order, then rolls each drop's chance in
 * that order, keeping hits until maximumDrop of them are found.
 */
using System;
using System.Collections.Generic;

public static class DropExtensions
{
	public static List<Drop> GetLuckyDrops(this List<Drop> drops, int maximumDrop = 1)
	{
		List<Drop> returnList = new List<Drop>();
		if (drops != null)
		{
			drops.Sort(
                delegate(Drop a, Drop b)
                {
                    return a.Order.CompareTo( b.Order);
                }
            );
			
			for (int i = 0; i < drops.Count; i++)
			{
				if (drops[i].CalculatePossibility())
				{
					returnList.Add(drops[i]);
					// With maximumDrop 0 or less this equality never holds, so every successful
					// roll is kept.
					if (returnList.Count == maximumDrop)
					{
						break;
					}
				}
			}
		}
		return returnList;
	}
}
