/*
 * Builds a task input key: Dress gives "customizableitemtype.dress".
 */
using System;

public static class CustomizableItemTypeExtensions
{
	public static string GetTaskInput(this CustomizableItemType type)
	{
		return "customizableitemtype." + type.ToString().ToLowerInvariant();
	}
}
