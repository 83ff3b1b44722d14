using UnityEngine;
using Code.Actor;

/// <summary>
/// One gun of the balance floor: when its floor's interval lets it, it plays its firing animation
/// and sends one balance bullet out along the gun's up axis. Both guns fire the same bullet.
/// </summary>
public class BalanceGunHelper : MonoBehaviour
{
    /// <summary>
    /// Pool of the balance floor's bullets.
    /// </summary>
    public const string BULLET_POOL = "Other/楼层_平衡楼层_子弹";

    public UISprite sprite;

    /// <summary>
    /// Where the bullet leaves, in the gun's own space.
    /// </summary>
    public Vector3 bulletOffset;

    public bool isPause;

    private bool isFire;

    public void Play()
    {
        isPause = false;
        isFire = false;
        enabled = true;
        if (sprite != null)
        {
            sprite.GotoAndStop(0);
        }
    }

    /// <summary>
    /// Returns true on the call that fires; a paused gun does not fire.
    /// </summary>
    public bool UpdateGun(bool isCanHit)
    {
        if (isFire)
        {
            // The firing animation runs once, then the gun waits for its next turn.
            if (sprite == null || sprite.time > sprite.length)
            {
                isFire = false;
                if (sprite != null)
                {
                    sprite.GotoAndStop(0);
                }
            }
            return false;
        }
        if (!isCanHit || isPause)
        {
            return false;
        }
        isFire = true;
        if (sprite != null)
        {
            sprite.GotoAndPlay(0);
            sprite.wrap = WrapMode.ClampForever;
        }
        BullectActor bullet = PoolKit.ResPool(BULLET_POOL).SpawnMono<BullectActor>();
        if (bullet != null)
        {
            bullet.Enter(transform.TransformPoint(bulletOffset), transform.up);
        }
        return true;
    }
}
