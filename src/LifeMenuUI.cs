/*
 * Pooled life bar attached to an actor: CreateLifeMenuUI spawns it under the actor's transform,
 * ShowLife picks one of five sprite names from a health fraction and hides the bar at zero, and
 * Update mirrors the player's isLifeOn onto the sprite's enabled flag. Dispose returns it under
 * the same pool key used for spawning.
 */
using UnityEngine;
using Com.Game;

public class LifeMenuUI : MonoBehaviour
{
    private const string POOL_KEY = "MenuElement/Game/Common/ActorLifeBar";

    private GameObject mGameObject;
    private Transform mTransform;

    public UISprite SP_Sprite;

    private Player m_player;

    public static LifeMenuUI CreateLifeMenuUI(Code.Actor.Actor actor)
    {
        LifeMenuUI ui = PoolKit.ResPool(POOL_KEY).SpawnMono<LifeMenuUI>();
        ui.cacheTrasnform.parent = actor.cacheTransform;
        ui.SP_Sprite.MakePixelPerfect();
        ui.cacheTrasnform.localEulerAngles = Vector3.zero;
        ui.cacheGameObject.SetActive(true);
        ui.cacheTrasnform.localPosition = Vector3.zero;
        // Local position is zeroed before GameTools.Move places the bar at the actor's
        // lifeMenuUIPivot.
        GameTools.Move(ui.cacheTrasnform, actor.lifeMenuUIPivot);
        return ui;
    }

    public GameObject cacheGameObject
    {
        get
        {
            if (mGameObject == null)
            {
                mGameObject = gameObject;
            }
            return mGameObject;
        }
    }

    public Transform cacheTrasnform
    {
        get
        {
            if (mTransform == null)
            {
                mTransform = transform;
            }
            return mTransform;
        }
    }

    /// <summary>
    /// Clamps first, then uses strict thresholds: 0.8 exactly gives 血量_3, 0.5 gives 血量_2, and 0 or
    /// any negative input deactivates the object without changing the sprite.
    /// </summary>
    public void ShowLife(float p)
    {
        p = Mathf.Clamp01(p);
        
        if (p > 0.8f)
        {
            SP_Sprite.spriteName = "游戏界面_血量_4";
        }
        else if (p > 0.6f)
        {
            SP_Sprite.spriteName = "游戏界面_血量_3";
        }
        else if (p > 0.4f)
        {
            SP_Sprite.spriteName = "游戏界面_血量_2";
        }
        else if (p > 0.2f)
        {
            SP_Sprite.spriteName = "游戏界面_血量_1";
        }
        else if (p > 0f)
        {
            SP_Sprite.spriteName = "游戏界面_血量_0";
        }
        else if (cacheGameObject.activeSelf)
        {
            cacheGameObject.SetActive(false);
        }

        if (p > 0f)
        {
            if (!cacheGameObject.activeSelf)
            {
                cacheGameObject.SetActive(true);
            }
            SP_Sprite.MakePixelPerfect();
        }
    }

    private void Update()
    {
        if (m_player == null)
        {
            // Fetched lazily on the first Update rather than at spawn.
            m_player = Singleton<GameManager>.IN.player;
        }
        
        if (m_player.isLifeOn != SP_Sprite.enabled)
        {
            SP_Sprite.enabled = m_player.isLifeOn;
        }
    }

    public void Dispose()
    {
        PoolKit.ResPool(POOL_KEY).Return(gameObject);
    }

}
