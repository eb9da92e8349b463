/*
 * Unity component that attaches the default GameSparks platform when the scene starts. While
 * GameSparksSettings.PreviewBuild is set, it draws a small label each GUI pass.
 */
using UnityEngine;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.Platforms;

public class GameSparksUnity : MonoBehaviour {

	public GameSparksSettings settings;

	// Use this for initialization
	void Start () {
		// Adds the platform component to the same GameObject at startup.
		gameObject.AddComponent<DefaultPlatform>();
	}

	void OnGUI(){
		//Display a message if running in preview mode
		if (GameSparksSettings.PreviewBuild) {
			// The full-screen area, flexible space and 10-pixel indent place the 200×25 label at
			// the bottom-left corner.
			GUILayout.BeginArea (new Rect (0f, 0f, Screen.width, Screen.height));
			GUILayout.BeginVertical ();
			GUILayout.FlexibleSpace ();
			GUILayout.BeginHorizontal ();
			GUILayout.Space (10f);
			GUILayout.Label ("GameSparks Preview mode", GUILayout.Width (200f), GUILayout.Height (25f));
			GUILayout.EndHorizontal ();
			GUILayout.EndVertical ();
			GUILayout.EndArea ();
		}
	}
}
