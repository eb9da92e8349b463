/*
 * Main menu drawn with immediate-mode GUI in a centred area covering 80% of the screen, offering
 * the map generator scene, the saved-map list or quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuGUI : GUIScreen
{
	void OnGUI()
	{
		var area = new Rect(0f, 0f, Screen.width * 0.8f, Screen.height * 0.8f);
		area.center = new Vector2(Screen.width, Screen.height) / 2f;

		using (new AreaLayout(area))
		{
			using (new HorizontalLayout(0, 1))
			{
				using (new VerticalLayout(1, 0))
				{
					if (GUILayout.Button("Map Generator"))
					{
						SceneManager.LoadScene("Map Generator");
					}

					if (GUILayout.Button("Load Map"))
					{
						SetScreen<LoadMapGUI>();
					}

					if (GUILayout.Button("Quit"))
					{
						Application.Quit();
					}
				}
			}
		}
	}
}
