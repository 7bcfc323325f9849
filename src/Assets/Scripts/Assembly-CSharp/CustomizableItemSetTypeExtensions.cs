/*
 * Builds a category key: Costume gives "dressup.category.costume".
 */
using System;

public static class CustomizableItemSetTypeExtensions
{
	public static string GetKey(this CustomizableItemSetType type)
	{
		return "dressup.category." + type.ToString().ToLowerInvariant();
	}
}
