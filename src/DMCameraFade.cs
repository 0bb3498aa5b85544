/*
 * Fades a renderer's material alpha with a coroutine. FadeOut shows the renderer and ramps alpha
 * from 0 to 1, and FadeIn ramps from 1 to 0 and then hides it; each calls back when done.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class DMCameraFade : MonoBehaviour
{
    public static DMCameraFade instance;

	public Renderer fadeRNR;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Alpha moves linearly from st to ed as elapsed time over maxTime. With maxTime 0 or less the
	/// loop never runs and no alpha is set.
	/// </summary>
	IEnumerator FadeChg (float maxTime, float st, float ed, DMDelagate.Callback callback)
	{
		float cha = ed - st;

		float time = 0f;

		while(time < maxTime)
		{
			yield return null;

			time += Time.deltaTime;

			SetFade( st + cha * time / maxTime);
		}

		if(ed == 0)
		{
			fadeRNR.gameObject.SetActive( false);
		}
		if(callback != null) callback();
	}

	public void FadeIn (float time, DMDelagate.Callback callback)
	{
		StartCoroutine( FadeChg(time, 1f, 0f, callback));
	}

	public void FadeOut (float time, DMDelagate.Callback callback)
	{
		fadeRNR.gameObject.SetActive( true);
		StartCoroutine( FadeChg(time, 0f, 1f, callback));
	}

	public void SetFade(float alpha)
	{
		var color = fadeRNR.material.color;
		color.a = alpha;
		fadeRNR.material.color = color;
	}

}
