/*
 * Pooled image that follows the touch while a rune is dragged. Play places it at the prototype's
 * icon and fades it in over 0.2 seconds, then marks the node as dragging so its slot draws empty.
 * Update eases it toward the touch point each frame. Stop shrinks it and returns it to the pool
 * named by poolKey when the shrink completes.
 */
using UnityEngine;

public class NSpellBookMenuDragRune : MonoBehaviour
{
	public string poolKey;

	public UISprite sprite;

	private UISprite m_dragSprite;

	private bool m_isPlaying = false;

	public void Play(NSpellBookMenuRunePrototype prototype)
	{
		m_isPlaying = true;
		sprite.alpha = 0;
		sprite.pixelScale = prototype.spellSprite.pixelScale;
		var pos = prototype.spellSprite.cachedTransform.position;
		TransformHelper.PositionXY(sprite.cachedTransform, pos.x, pos.y);
		Holoville.HOTween.HOTween.To(sprite, 0.2f, "alpha", 1).ApplyCallback(Holoville.HOTween.CallbackType.OnComplete, delegate 
		{
			var node = prototype.node as NSpellBookMenuRunePrototype.RuneNode;
			node.isStartDrag = true;
		});
		Holoville.HOTween.HOTween.To(sprite, 0.5f, "pixelScale", new Vector3(1.6f, 1.6f, 1f));

	}

	public void Stop()
	{
		m_isPlaying = false;
		Holoville.HOTween.HOTween.To(sprite, 0.5f, "alpha", 1);
		Holoville.HOTween.HOTween.To(sprite, 0.5f, "pixelScale", new Vector3(0.01f, 0.01f, 1f)).ApplyCallback(Holoville.HOTween.CallbackType.OnComplete, delegate 
		{
			Dispose();
		});
	}
	
	
	void Update()
	{
		// 咒文拖动。
		if (m_isPlaying) {
			Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);
			// A factor of deltaTime times 10 closes about a sixth of the gap per frame at 60 fps.
			sprite.cachedTransform.position = Vector3.Lerp(sprite.cachedTransform.position, pos, Timer.appDeltaTime * 10f);
		}
	}

	public void Dispose()
	{
		PoolKit.ResPool(poolKey).Return(gameObject);
	}


}
