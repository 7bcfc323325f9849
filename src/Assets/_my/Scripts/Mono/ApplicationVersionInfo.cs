/*
 * Plain data holder for the app version string and the per-store version codes.
 */
using System;

public class ApplicationVersionInfo
{
	public string AppleVersionCode;
	public string AndroidVersionCode;
	public string Version;
}
