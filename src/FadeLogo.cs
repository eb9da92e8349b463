/*
 * Plays a fade on this object's Image. Start waits timeToStart seconds, then fades the alpha up
 * over fadeduration and holds for imageTime. It then fades the alpha down, waits fadeduration
 * again and loads the "Login" scene. Each step starts the next one as a new coroutine, so the
 * chain always runs in this order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FadeLogo : MonoBehaviour {
	public float fadeduration ;
	public float imageTime;
	public float timeToStart;
	// Use this for initialization
	void Start () {
		StartCoroutine (TimeToStart (timeToStart));
	}

	public IEnumerator FadeTextToFullAlpha(float t, Image i)
	{
		i.color = new Color(i.color.r, i.color.g, i.color.b, 0);
		while (i.color.a < 1.0f)
		{
			// Each frame adds deltaTime/t to the alpha. With t = 2 and a 0.02 s frame the alpha
			// rises by 0.01, and the loop stops once it reaches or passes 1.
			i.color = new Color(i.color.r, i.color.g, i.color.b, i.color.a + (Time.deltaTime / t));
			yield return null;
		}

		StartCoroutine (TimeToFadeOut (imageTime));
	}
	public IEnumerator FadeTextToZeroAlpha(float t, Image i)
	{
		i.color = new Color(i.color.r, i.color.g, i.color.b, 1);
		while (i.color.a > 0.0f)
		{
			i.color = new Color(i.color.r, i.color.g, i.color.b, i.color.a - (Time.deltaTime / t));
			yield return null;
		}
		yield return new WaitForSeconds (t);
		SceneManager.LoadScene ("Login");
	}

	public IEnumerator TimeToFadeOut(float t){
		yield return new WaitForSeconds (t);
		StartCoroutine (FadeTextToZeroAlpha (fadeduration, GetComponent<Image> ()));
	}

	public IEnumerator TimeToStart(float t){
		yield return new WaitForSeconds (t);
		StartCoroutine (FadeTextToFullAlpha (fadeduration, GetComponent<Image> ()));
	}

}
