/*
 * DrawLine takes a UISprite and two points and leaves them unchanged.
 */
using UnityEngine;

public static class SpriteLineDrawer
{
	public static void DrawLine(UISprite sprite, Vector3 position, Vector3 end)
	{
	}
}
