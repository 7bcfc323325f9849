/*
 * Builds a lowercase category key: Eye gives "dressup.category.eye".
 */
using System;

public static class BodyPartTypeExtensions
{
	public static string GetKey(this BodyPartType type)
	{
		return "dressup.category." + type.ToString().ToLowerInvariant();
	}
}
