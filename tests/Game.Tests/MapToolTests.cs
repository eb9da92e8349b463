/*
 * Opens the developer's map tool scenes, each registered with its setup builder after
 * MapKit.Reset, and checks what they leave behind. It looks at the map model, the arena resource,
 * the save files and PlayerPrefs. The map baker's cluster data is compared against a cluster
 * manager built from scratch by searching the same path with both.
 */
using System;
using System.IO;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

// The developer's map tools, in the player's scenes.
public class MapToolTests
{
    [Fact]
    public void MapBakerBakesClusterDataThatClusterManagerTakes()
    {
        MapKit.Reset();
        EngineHost.RegisterScene("Map Baker", MapBakerSetup.Build);
        EngineHost.LoadFirstScene("Map Baker");
        MapObject arena = Resources.Load<MapObject>(MapKit.Arena);
        // The arena resource starts with no cluster data, so any data found afterwards was written
        // by the baker scene.
        Assert.Null(arena.mapClusterData);
        EngineHost.RunSeconds(1.5f);

        // The checksum the baked data must carry for the arguments 1, 8 and 8, which are the same
        // 8 and 8 used for the rebuilt manager.
        uint version = ClusterManager.CalculateChecksum(1, 8, 8);
        Assert.Equal(version, arena.mapClusterData.versionChecksum);
        LedgeFinder ledges = new LedgeFinder(ServiceLocator.map.model);
        ClusterManager baked = new ClusterManager(ledges, arena.mapClusterData);
        Assert.Equal(version, baked.CurrentDataCheckSum);
        ClusterManager rebuilt = new ClusterManager(ledges, 8, 8);
        PackedCoordinate from = MapKit.P(2, 1, 2), to = MapKit.P(13, 1, 28);
        // Managers built from the baked data and from a fresh build must produce the same path
        // between two cells of the arena.
        Assert.Equal(new ClusterPathFinder(ledges, rebuilt).DoSearchFromStartToGoal(from, to).path,
            new ClusterPathFinder(ledges, baked).DoSearchFromStartToGoal(from, to).path);
    }

    [Fact]
    public void MapMenuLoadsA7zSaveIntoTheGameScene()
    {
        MapKit.Reset();
        // Uses a default archiver path only when none is set, so an existing setting is kept.
        if (Environment.GetEnvironmentVariable("SEVEN_ZIP_PATH") == null)
            Environment.SetEnvironmentVariable("SEVEN_ZIP_PATH", "/usr/bin/7z");
        string saves = Path.Combine(Application.dataPath, "Saves");
        // Deletes any earlier saves so that the single .7z found below is the one this scene
        // wrote.
        if (Directory.Exists(saves))
            Directory.Delete(saves, true);
        EngineHost.RegisterScene("Map Menu", MapMenuSetup.Build);
        EngineHost.RegisterScene("Game", () => { });
        EngineHost.LoadFirstScene("Map Menu");
        // Loading the menu scene alone writes exactly one archive.
        Assert.Single(Directory.GetFiles(saves, "*.7z"));

        GUI.PressButton("Load Map");
        EngineHost.RunFrames(2);
        GUI.PressButton("Map 1");
        EngineHost.RunFrames(12);   // the menu's WorldBuilder builds one chunk a frame

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Map map = ServiceLocator.map;
        Assert.True(map != null, "no map");
        Assert.True(map.isBuilt, "not built");
        MapModel shipped = MapKit.Load().model;
        // Blocks of the loaded save must match the same cells of the shipped arena.
        Assert.Equal(shipped.GetBlock(11, 1, 11), map.model.GetBlock(11, 1, 11));
        Assert.Equal(shipped.GetBlock(4, 1, 15), map.model.GetBlock(4, 1, 15));
        Assert.Equal(2, map.model.GetBlock(5, 0, 5).blockID);
    }

    [Fact]
    public void MapPickersKeepTheChosenMapAndRandomSwitch()
    {
        MapKit.Reset();
        // Clears prefs so the pickers start from their defaults.
        PlayerPrefs.DeleteAll();
        EngineHost.RegisterScene("Map Picker", MapPickerSetup.Build);
        EngineHost.LoadFirstScene("Map Picker");
        EngineHost.RunFrames(1);
        GameObject knob = GameObject.Find("MapKnob");
        Assert.Null(knob);   // random maps on: the knob is hidden

        GameObject.Find("RandomMaps").GetComponent<Button>().onClick.Invoke();
        // The toggle stores 1 under "mapsRandom", and one frame later the knob exists.
        Assert.Equal(1, PlayerPrefs.GetInt("mapsRandom", 0));
        EngineHost.RunFrames(1);
        knob = GameObject.Find("MapKnob");
        Assert.Equal("Map 1", knob.GetComponent<Text>().text);
        knob.GetComponent<UI_Knob>().OnValueChanged.Invoke(0.5f);
        // Moving the knob to 0.5 shows "Map 8" and stores 8 under "Dev-Map".
        Assert.Equal("Map 8", knob.GetComponent<Text>().text);
        Assert.Equal(8, PlayerPrefs.GetInt("Dev-Map", 1));
    }

    [Fact]
    public void BlockEditorDeletesTheBlockUnderItsCursorPlacesOneOutsideItsCharacterAndTheCameraFlies()
    {
        MapKit.Reset();
        EngineHost.RegisterScene("Block Editor", BlockEditorSetup.Build);
        EngineHost.LoadFirstScene("Block Editor");
        EngineHost.RunFrames(2);
        Builder builder = UnityEngine.Object.FindObjectOfType<Builder>();
        Vector3 aimed = builder.cursorPosition;
        // The block under the builder's cursor must be solid before the left click deletes it.
        Block solid = ServiceLocator.mapModel.GetBlock((int)aimed.x, (int)aimed.y, (int)aimed.z).block;
        Assert.True(solid.IsSolid());

        Input.PressMouseButton(0);
        EngineHost.RunFrames(1);
        Assert.True(ServiceLocator.mapModel.GetBlock((int)aimed.x, (int)aimed.y, (int)aimed.z).IsEmpty());

        // A right click with a solid block selected (no file here picks one, so the test sets it) places it in the free
        // cell in front of the one aimed at.
        typeof(Builder).GetField("selectedBlock", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(builder, solid);
        Transform eye = builder.GetComponentInChildren<Camera>().transform;
        Vector3i hit, free;
        // Casts the same ray as the editor's camera to learn which free cell a placement should
        // fill.
        MapRayIntersection.Raycast(ServiceLocator.mapModel, new Ray(eye.position, eye.forward), 10f, out hit, out free);
        Input.PressMouseButton(1);
        EngineHost.RunFrames(1);
        // The right click placed the selected block itself into that free cell.
        Assert.Same(solid, ServiceLocator.mapModel.GetBlock(free.x, free.y, free.z).block);
        // Not into the cell where the editor's character stands: looking down from inside the ground cell (8, 1, 3).
        builder.transform.position = new Vector3(8.5f, 1.2f, 3.5f);
        eye.eulerAngles = new Vector3(90f, 0f, 0f);
        Input.PressMouseButton(1);
        EngineHost.RunFrames(1);
        // The cell the character stands in stays empty even though the camera looks straight down
        // into it.
        Assert.True(ServiceLocator.mapModel.GetBlock(8, 1, 3).IsEmpty());

        Transform camera = UnityEngine.Object.FindObjectOfType<EditorLikeCameraMovement>().transform;
        Vector3 before = camera.position;
        Input.SetAxis("Horizontal", 1f);
        EngineHost.RunFrames(5);
        Input.SetAxis("Horizontal", 0f);
        // Holding the horizontal axis for five frames moves the camera towards positive x.
        Assert.True(camera.position.x > before.x);
    }
}
