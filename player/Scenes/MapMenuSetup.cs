using System;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Player
{
    // "Map Menu" (debug scene): the developer's IMGUI map menu, MainMenuGUI; "Load Map" switches to LoadMapGUI, which lists
    // Application.dataPath/Saves/*.7z as "Map 1".. and loads one into "Game" with 7-Zip (SEVEN_ZIP_PATH). With no save there,
    // the shipped "Battle Arena" is saved first with MapSaver.Export7z, as the developer would have.
    public static class MapMenuSetup
    {
        public static void Build()
        {
            new GameObject("Map Menu").AddComponent<MainMenuGUI>();
            string saves = Path.Combine(Application.dataPath, "Saves");
            Directory.CreateDirectory(saves);
            if (Directory.GetFiles(saves, "*.7z").Length == 0)
            {
                SaveArena();
            }
        }

        static void SaveArena()
        {
            BlockPalette palette = Resources.Load<BlockPalette>("Battle Block Palette");
            Map map = MapLoader.CreateTestMap("Battle Arena", "Battle Block Palette");
            string path = SaveUtils.GetNewSavePath();
            try
            {
                MapSaver.Export7z(path, palette.blockSet, map.model);
                // 7z runs on its own; its exit deletes the folder it compressed.
                string folder = SaveUtils.GetMapFolder(path);
                for (int i = 0; i < 200 && Directory.Exists(folder); i++)
                {
                    Thread.Sleep(50);
                }
                Console.WriteLine("[Map Menu] saved the shipped Battle Arena as " + path);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Console.WriteLine("[Map Menu] no 7-Zip (" + e.Message + "); set SEVEN_ZIP_PATH, e.g. /usr/bin/7z from Debian's p7zip-full");
            }
            UnityEngine.Object.Destroy(map.gameObject);
        }
    }
}
