/*
 * Lists saved maps on Start and shows one button per save, labelled by its position, plus Back to
 * the main menu. Choosing a save imports it and computes lighting. It then keeps the map object
 * alive across the load of the Game scene and attaches WorldBuilder to it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadMapGUI : GUIScreen
{
	string[] saves;

	void Start()
	{
		saves = SaveUtils.GetSaves();
	}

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
					if (saves.Length > 0)
					{
						for (int i = 0; i < saves.Length; i++)
						{
							if (GUILayout.Button(string.Format("Map {0}", i + 1)))
							{
								Load(saves[i]);
							}
						}
					}
					else
					{
						GUILayout.Label("Saves not found");
					}

					if (GUILayout.Button("Back"))
					{
						SetScreen<MainMenuGUI>();
					}
				}
			}
		}
	}

	static void Load(string path)
	{
		MapLoader.Import7zMap(path);
		ServiceLocator.mapManager.ComputeLight();
		var map = ServiceLocator.map;

		DontDestroyOnLoad(map);
		map.gameObject.AddComponent<WorldBuilder>();

		SceneManager.LoadScene("Game");
	}
}
