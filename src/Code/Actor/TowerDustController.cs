/*
 * A pooled dust sprite placed under a tower at the tower's minY. CreateForTower spawns it hidden.
 * Play shows it, restarts the animation and plays a sound. Update hides it once the animation time
 * passes its length, and Dispose hands the object back to the same pool.
 */
using UnityEngine;

namespace Code.Actor
{
	public class TowerDustController : MonoBehaviour
	{
		private const string POOL_KEY = "MenuElement/Game/Common/TowerDust";
		
		public GameObject cacheGameObject;
		public UISprite sprite;
		public bool isPlaying; 
		
		public static TowerDustController CreateForTower(Tower tower)
		{
			var controller = PoolKit.ResPool(POOL_KEY).SpawnMono<TowerDustController>();
			
			controller.transform.parent = tower.cacheTransform;
			controller.transform.localScale = Vector3.one;
			// Keeps the tower's world x and z but drops the dust to the tower's minY.
			var localPosition = tower.cacheTransform.position;
			localPosition.y = tower.minY;
			controller.transform.position = localPosition;
			controller.cacheGameObject.SetActive(false);
			
			return controller;
		}
		
		public void Play()
		{
			isPlaying = true;
			cacheGameObject.SetActive(true);
			sprite.GotoAndPlay(0);
			GameAudioManager.PlaySound("楼层砸下来时的声音");
		}
		
		public void Stop()
		{
			isPlaying = false;
			cacheGameObject.SetActive(false);
		}
		
		public void Dispose()
		{
			// Returns cacheGameObject rather than this component, so that field must reference the
			// pooled object.
			PoolKit.ResPool(POOL_KEY).Return(cacheGameObject);
		}
		
		public void Update()
		{
			if (isPlaying && sprite.time > sprite.length)
			{
				Stop();
			}
		}
	}
}
