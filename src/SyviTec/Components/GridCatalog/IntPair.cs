/*
 * Mutable integer pair serialized to XML as X and Y elements. Add and DeepCopy return new
 * instances, and log routes the pair's text by log type.
 */
using System.Xml.Serialization;
using SyviTec;
using FluxCore;

public class IntPair 
{

	/// <summary>
	/// XmlSerializer needs a public parameterless constructor.
	/// </summary>
	public IntPair ()
	{

	}

	public IntPair (int x, int y)
	{
		Set (x, y);
	}
	
	[XmlElement ("X")]
	public int 	x;
	[XmlElement ("Y")]
	public int	y;
	
	public IntPair Add (IntPair toAdd)
	{
		return new IntPair (
			x + toAdd.x,
			y + toAdd.y
			);
	}
	
	public IntPair DeepCopy ()
	{
		return new IntPair (
			this.x,
			this.y
			);
	}
	
	/// <summary>
	/// Log types other than Log, Error and Warning produce no output.
	/// </summary>
	public void log (int logLevel = 1, UnityEngine.LogType logType = UnityEngine.LogType.Log)
	{
		if (logType == UnityEngine.LogType.Log) {
			LogManager.Instance.log (FluxUtils.stringArrayToString (new string[] {
				"IntPair" +
				"[x: ",
				x.ToString (),
				" y: ",
				y.ToString (),
				"]"
			}));
		} else if (logType == UnityEngine.LogType.Error) {
			LogManager.Instance.logError (FluxUtils.stringArrayToString (new string[] 
			                              {
				"IntPair" +
				"[x: ",
				x.ToString (),
				" y: ",
				y.ToString (),
				"]"
			}));
		} else if (logType == UnityEngine.LogType.Warning) {
			LogManager.Instance.logWarning (FluxUtils.stringArrayToString (new string[] {
				"IntPair" +
				"[x: ",
				x.ToString (),
				" y: ",
				y.ToString (),
				"]"
			}));
		}
	}
	
	public void Set (int px, int py)
	{
		x = px;
		y = py;
	}
}
