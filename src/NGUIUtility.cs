/*
 * Creates a new root-level GameObject named after the sprite, with a UISprite on the given atlas.
 * NewSprite sets the sprite name and makes it pixel-perfect. NewAnimSprite instead passes the name
 * to TryFindAnimation and calls GotoAndStop(0).
 */
using UnityEngine;

public static class NGUIUtility
{
    public static UISprite NewSprite(UIAtlas atlas, string spriteName)
    {
        GameObject go = new GameObject(spriteName);
        UISprite sprite = go.AddComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();
        return sprite;
    }

    public static UISprite NewAnimSprite(UIAtlas atlas, string spriteName)
    {
        GameObject go = new GameObject(spriteName);
        UISprite sprite = go.AddComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.TryFindAnimation(spriteName);
        sprite.GotoAndStop(0);
        return sprite;
    }
}
