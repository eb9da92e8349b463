/*
 * Loads the named scene on Start and passes when sceneLoaded reports that scene, failing if a
 * differently named scene loads instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityTest;

public class RequestedSceneShouldLoad : MonoBehaviour
{
	public string sceneToLoad;


	void Start()
	{
		SceneManager.LoadScene( sceneToLoad );
		// Subscribing after LoadScene still catches the event, because this call finishes loading
		// on a later frame.
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	void OnLevelFinishedLoading( Scene scene, LoadSceneMode mode )
	{
		Debug.LogFormat( "Scene \"{0}\" loaded; mode = {1}", scene.name, mode );
		if ( scene.name == sceneToLoad )
		{
			SceneManager.sceneLoaded -= OnLevelFinishedLoading;
			IntegrationTest.Pass( gameObject );
		}
		else
		{
			IntegrationTest.Fail( gameObject, string.Format( "Expected level \"{0}\", but \"{1}\" loaded {2} instead.", sceneToLoad, scene.name, mode ) );
		}
	}
}
