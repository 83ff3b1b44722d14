/*
 * A MonoBehaviour whose constructor, Start and Update all do nothing.
 */
using UnityEngine;

public class NGTexture : MonoBehaviour {

    public NGTexture()
    {

    }

	void Start () {
	
	}
	
	void Update () {
	
	}
}
