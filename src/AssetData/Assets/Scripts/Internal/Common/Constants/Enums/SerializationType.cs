/// <summary>
/// Type of serialization mechanism which treats game data. 
/// </summary>
/// <remarks>
/// JSON is more cross-platform compatible.
/// XML may have compatibility problem on iOS.
/// </remarks>
public enum SerializationType
{
    /// <summary>
    /// Serialization is done in Extensible Markup Language form.
    /// </summary>
	Xml,

    /// <summary>
    /// Serialization is done in JavaScript Object Notation form.
    /// </summary>
    Json
}
