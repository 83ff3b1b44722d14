/*
 * Enables or disables this object's collider to match UIToken.HasToken(token), but only on the
 * frame ToggleToken last ran.
 */
using UnityEngine;

public class ColliderTokenHelper : MonoBehaviour {

	public Collider cacheCollider;
	public GameToken token;
	
	public void Update()
	{
		if(cacheCollider == null)
		{
			cacheCollider = collider;
		}
		
		if(cacheCollider != null && Time.frameCount == Singleton<UIToken>.IN.updateFrame)
		{
			cacheCollider.enabled = Singleton<UIToken>.IN.HasToken(token);
		}
	}
}
