/*
 * Once BeginFade has been called, lowers the renderer material's alpha by 1/fadeTime per second
 * until it reaches zero.
 */
using UnityEngine;

public class FadeAlpha : MonoBehaviour
{
	public float fadeTime;

	private bool _beginFade;

	private void BeginFade()
	{
		_beginFade = true;
	}

		void Update()
	{
		if (_beginFade)
		{
			Color color = renderer.material.color;
			color.a = Mathf.Max(0, color.a - Time.deltaTime / fadeTime);
			renderer.material.color = color;
			if (color.a <= 0)
			{
				_beginFade = false;
			}
		}
	}
}
