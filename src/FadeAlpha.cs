using UnityEngine;

public class FadeAlpha : MonoBehaviour
{
	public float fadeTime;

	private bool _beginFade;

	private void BeginFade()
	{
	}

		void Update()
	{
	}
}
