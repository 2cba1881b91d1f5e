/*
 * Tweens the alpha of the tk2d sprite on the same object, lerping from `from` to `to` by the
 * tweener's factor while keeping the sprite's red, green and blue unchanged.
 */
using UnityEngine;

/// <summary>
/// Tween the object's alpha.
/// </summary>
[RequireComponent(typeof(tk2dBaseSprite))]
public class tk2dTweenAlpha : UITweener {
	public float from;
	public float to = 1f;
	
	tk2dBaseSprite _sprite;

	tk2dBaseSprite Sprite {
		get{
			if(_sprite == null)
				_sprite = GetComponent<tk2dBaseSprite>();
			return _sprite;
		}
	}
 
    /// <summary>
    /// Tween's current value.
    /// </summary>
    float alpha {get { return Sprite.color.a; } set { Sprite.color = new Color(Sprite.color.r,Sprite.color.g,Sprite.color.b,value); } }
	 
	protected override void OnUpdate (float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }
	
	/// <summary>
	/// Start the tweening operation.
	/// </summary>
	
	static public tk2dTweenAlpha Begin (GameObject go, float duration, float alpha) {
		tk2dTweenAlpha comp = Begin<tk2dTweenAlpha>(go, duration);
		// Starting from the sprite's current alpha lets the tween continue from wherever it is
		// now.
		comp.from = comp.alpha;
		comp.to = alpha;
		return comp;
	}
 }
