/*
 * Shows the app version in this object's label at start. Once FluxManager's activation wait
 * finishes, it rewrites the label to add the player id on a second line.
 */
using FluxCore;
using UnityEngine;

public class PlayerInfoUI : MonoBehaviour
{
    private UILabel selfLabel;

	// Use this for initialization
	void Start ()
	{
        selfLabel = GetComponent<UILabel>();
        var version = Util.GetApplicationVersion();
        selfLabel.text = FluxUtils.stringArrayToString(new string[] { "AppVersion: ", version });
        StartCoroutine(FluxManager.WaitForActivation(() => selfLabel.text = FluxUtils.stringArrayToString(new [] { "AppVersion: ", version, "\n", "PlayerId: ", SingletonComponent<FluxManager>.Instance.client.GetStringAppUserId() }))); 
    }
}
