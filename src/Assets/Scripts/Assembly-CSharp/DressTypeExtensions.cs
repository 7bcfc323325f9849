/*
 * Builds a category key: Foot gives "dressup.category.foot".
 */
using System;

public static class DressTypeExtensions
{
	public static string GetKey(this DressType type)
	{
		return "dressup.category." + type.ToString().ToLowerInvariant();
	}
}
