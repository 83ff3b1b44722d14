/*
 * A component with no members, required by NGLocalizationWidget on the same GameObject.
 */
using UnityEngine;

public class NGLocalizationUtility : MonoBehaviour {

}
