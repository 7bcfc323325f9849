#region

using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
///   This class provides "locator" functionality. For creating locators you have to start your object name with locator_
///   . If you don't see it in game this component would helped you.
/// </summary>
public class LocatorController : MonoBehaviour
{
	/// <summary>
	///   Keeps all locator data.
	/// </summary>
	private readonly Dictionary<string, Transform> locators = new Dictionary<string, Transform>();

	#region Methods

	/// <summary>
	///   Returns the locator transform's data
	/// </summary>
	/// <param name="locatorName">Name of the locator</param>
	/// <returns>Locator Reference</returns>
	public Transform GetLocator(string locatorName)
	{
		Transform locator = null;
		// Names without the prefix get "locator_" prepended, so "door" and "locator_door" find the
		// same entry.
		locatorName = CorrectLocatorName(locatorName);
		if (HasLocator(locatorName))
		{
			locator = locators[locatorName];
		}
		return locator;
	}

	/// <summary>
	///   Checks the locator, if exists returns true
	/// </summary>
	/// <param name="locatorName">Name of the locator</param>
	/// <returns>Is locator exists?</returns>
	public bool HasLocator(string locatorName)
	{
		locatorName = CorrectLocatorName(locatorName);
		var result = locators.ContainsKey(locatorName);
		return result;
	}

	[ContextMenu("Reload Locators")]
	public void ReloadLocators()
	{
		locators.Clear();
		// true includes inactive children.
		var components = gameObject.GetComponentsInChildren<Transform>(true);
		foreach (var component in components)
		{
			// The prefix is matched case-insensitively, but keys keep their original case and
			// lookup is case-sensitive. "Locator_Door" is found only by that exact name.
			if (component.name.ToLowerInvariant().StartsWith("locator_"))
			{
				// Dictionary.Add throws on a duplicate name, which stops the reload at that point.
				locators.Add(component.name, component.transform);
			}
		}
	}

	private string CorrectLocatorName(string locatorName)
	{
		if (!locatorName.ToLowerInvariant().StartsWith("locator_"))
		{
			locatorName = "locator_" + locatorName;
		}
		return locatorName;
	}

	#endregion

	#region Messages

	private void Start()
	{
		// Locators are collected only here. Children added later need ReloadLocators, which is
		// also on the context menu.
		ReloadLocators();
	}

	#endregion
}
