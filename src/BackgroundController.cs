using UnityEngine;

/// <summary>
/// This class holds the textures available for the background
/// </summary>
public class BackgroundController : MonoBehaviour {

    /// <summary>
    /// Array containing all textures we want to use
    /// </summary>
    public Texture[] textures;

}
