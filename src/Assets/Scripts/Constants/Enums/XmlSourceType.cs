/// <summary>
/// Source type of xml data.
/// </summary>
/// <remarks>
/// 'Local' type means files are stored in device's persistent location.
/// 'Remote' type means files are stored in server.
/// 'Bundle' type means files are stored in an AssetBundle.
/// </remarks>
public enum XmlSourceType
{
    /// <summary>
    /// Local is 0, so it is the source when none is set.
    /// </summary>
    Local,
    Remote,
    Bundle,
}
