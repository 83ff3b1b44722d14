/*
 * Plays a one-shot sprite animation at a world x and y on a chosen UI panel, fading its alpha
 * through GetFadeValue over the animation. When an actor is locked, it follows that actor only
 * while the actor is living, not dead and not in PushOutState. At the end of the animation, it
 * returns to the pool key given to Play.
 */
using Code.Actor;

using Com.Game.Helper;
using Com.Game.State;

using UnityEngine;

public class SpritePoolHelper : MonoBehaviour {
    private Actor mActor;

    private bool mIsPlaying;

    private string mPoolKey;

    private GameObject mGameObject;

    private UISprite mSprite;

    public void LockToActor(Actor actor) {
        mActor = actor;
    }

    public void Play(Vector3 wpos, string poolKey, string UIPanelKey) {
        // The first Play caches the GameObject and UISprite. Later plays of the same pooled
        // instance reuse them.
        if (mGameObject == null) {
            mGameObject = gameObject;
            mSprite = GetComponent<UISprite>();
        }

        UIPanelManager.AddWidgetToPanel(UIPanelKey, mSprite);

        mGameObject.SetActive(true);
        mSprite.alpha = 0;

        mSprite.GotoAndPlay(0);
        mSprite.wrap = WrapMode.Once;

        // Only x and y are replaced, so the sprite keeps its current z.
        Vector3 temp = mSprite.cachedTransform.position;
        temp.x = wpos.x;
        temp.y = wpos.y;
        mSprite.cachedTransform.position = temp;

        mIsPlaying = true;
        mPoolKey = poolKey;
    }

    private void Stop() {
        // Clearing the actor keeps a reused instance from following the previous host unless
        // LockToActor is called again.
        mActor = null;
        mIsPlaying = false;
        PoolKit.ResPool(mPoolKey).Return(mGameObject);
    }

    private void Update() {
        if (mIsPlaying) {
            //锁定宿主位置
            if (mActor != null && mActor.isLiving && !mActor.isDead && !mActor.actorStatement.Contains<PushOutState>()) {
                GameTools.Move(mSprite.cachedTransform, mActor.position);
            } 	

            // The fade input is the animation progress as a fraction of its length.
            mSprite.alpha = GameTools.GetFadeValue(mSprite.time / mSprite.length, 0.2f);

            if (mSprite.time >= mSprite.length) {
                Stop();
            }
        }
    }
}
