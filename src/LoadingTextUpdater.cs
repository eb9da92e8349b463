/*
 * Cycles a label through textToShow, one entry every timeToChange seconds while enabled, starting
 * immediately.
 */
using UnityEngine;
using TMPro;

public class LoadingTextUpdater : MonoBehaviour
{
	public TextMeshProUGUI textRef;
	/// <summary>
	/// Kept across disable, so re-enabling resumes the cycle where it stopped.
	/// </summary>
	int currentIndex;

	public string[] textToShow = new string[] { "Loading." , "Loading..", "Loading..."};
	public float timeToChange = 0.5f;


	void OnEnable()
	{
		InvokeRepeating("UpdateText", 0, timeToChange);
	}

	void OnDisable()
	{
		CancelInvoke("UpdateText");
	}

	void UpdateText()
	{
		textRef.text = textToShow[currentIndex];
		currentIndex++;
		if (currentIndex>=textToShow.Length)
		{
			currentIndex = 0;
		}
	}

}
