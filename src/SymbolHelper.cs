/*
 * Shows pooled symbol sprites. CreateSymbol maps a SymbolType to a pool key, spawns a SymbolHelper
 * and calls Play, which puts it on the Other panel at a world position and runs its animation
 * once. Update calls Stop when the animation time passes its length, and Stop returns the object
 * to the same pool. Only SymbolType.Error has a pool mapping.
 */
using UnityEngine;

public class SymbolHelper : MonoHelper
{
    private SymbolType mType;

    private UISprite mSprite;

    public void Play(SymbolType type, Vector3 wpos)
    {
        mType = type;

        UIPanelManager.AddWidgetToPanel("Other", cacheTransform);
        cacheTransform.localPosition = Vector3.one;

        GameTools.Move(cacheTransform, wpos);

        cacheGameObject.SetActive(true);

        if (mSprite == null) {
            mSprite = GetComponent<UISprite>();
        }

        mSprite.GotoAndPlay(0);
        mSprite.wrap = WrapMode.Once;
    }

    /// <summary>
    /// Update has no playing flag, so it checks the animation time on every frame while the object
    /// is active. It relies on mSprite, which Play sets.
    /// </summary>
    public void Update()
    {
        if (mSprite.time > mSprite.length) {
            Stop();
        }
    }

    public void Stop()
    {
        string pool = null;

        // Only SymbolType.Error maps to a pool. For any other type, pool stays null and the second
        // switch returns nothing.
        switch (mType) {
            case SymbolType.Error:
                {
                    pool = "Other/主菜单UI_选择目标无效";
                    break;
                }
        }

        switch (mType) {
            case SymbolType.Error:
                {
                    PoolKit.ResPool(pool).Return(cacheGameObject);
                    break;
                };
        }
    }

    public static void CreateSymbol(SymbolType type, Vector3 wpos) {
        string pool = null;

        // The same mapping as in Stop decides where the helper is spawned, so spawning and
        // returning use one key.
        switch (type) {
            case SymbolType.Error:
                {
                    pool = "Other/主菜单UI_选择目标无效";
                    break;
                }
        }

        SymbolHelper helper = PoolKit.ResPool(pool).SpawnMono<SymbolHelper>();

        helper.Play(type, wpos);
    }
}
