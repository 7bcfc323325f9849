/*
 * Polls reachability every checkFrequency seconds. On the first check that finds no network, it
 * shows a warning popup whose button closes the app, then stops polling.
 */
using UnityEngine;
using System.Collections;

public class GiveErrorOnNoInternet : MonoBehaviour {

  public float checkFrequency = 1.5f;

	IEnumerator Start () {
    while(true)
    {
      yield return new WaitForSeconds(checkFrequency);
      var networkState = Application.internetReachability;
      if( networkState == NetworkReachability.NotReachable)
      {

        DefaultWarningPopUpControl.Create("Prefabs/PopUps/Core/DefaultWarningPopUp")
          .SetButtonLabel("Ok")
          .SetTitle("Connection Lost!")
          .SetInformation("No internet. Please check your connection and try again.")
          .CloseAppOnButtonClick();

        break;
      }
    }
	}
	
}
