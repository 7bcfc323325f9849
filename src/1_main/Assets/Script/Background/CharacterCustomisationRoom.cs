/*
 * Regenerates every background generator in the scene once on start, so each one reloads its tile
 * material.
 */
using UnityEngine;

internal class CharacterCustomisationRoom : MonoBehaviour {

    void Start () {

        BackgroundGenerator[] backgroundGens = FindObjectsOfType<BackgroundGenerator>();
        foreach (BackgroundGenerator backgroundGen in backgroundGens)
            backgroundGen.Regenerate();
        
	
	}

	
}
