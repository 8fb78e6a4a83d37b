/*
 * Gives each test its own save folder and checks that a saved GameState reads back and that
 * pausing the app saves it. UseFreshDataFolder sets PERSISTENT_DATA_PATH and resets
 * DataSerializer's private static path by reflection. Seed writes a prepared state there for Run
 * and ServiceTests to start from.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Points the save at a fresh folder. DataSerializer keeps the path in a static made on first
    /// use, so it is set again here for each test.
    /// </summary>
    internal static string UseFreshDataFolder()
    {
        // The dash-free GUID makes each folder new under the temp path.
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        typeof(DataSerializer).GetField("currentFilePath", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, Application.persistentDataPath + "/zombiebrain.sav");
        return folder;
    }

    /// <summary>A fresh save folder holding a new GameState after <paramref name="change"/>.</summary>
    internal static string Seed(Action<GameState> change)
    {
        string folder = UseFreshDataFolder();
        Blackboard.gameState = new GameState();
        // The change is applied before SaveGame, so the file holds it.
        change(Blackboard.gameState);
        Blackboard.SaveGame();
        return folder;
    }

    [Fact]
    public void SavedGameReadsBackWithScoresAndSoundFlags()
    {
        string folder = UseFreshDataFolder();
        GameState saved = new GameState();
        // Index 12, the last of 13, is set as well, and the unset index 4 must read back as 0.
        saved.LevelDataList[3].score = 4200;
        saved.LevelDataList[12].score = 4200;
        saved.SoundOn = false;
        saved.MusicOn = false;
        Blackboard.gameState = saved;

        Blackboard.SaveGame();
        GameState loaded;
        DataSerializer.Load(out loaded);

        Assert.True(File.Exists(Path.Combine(folder, "zombiebrain.sav")));
        Assert.Equal(4200, loaded.LevelDataList[3].score);
        Assert.Equal(4200, loaded.LevelDataList[12].score);
        Assert.Equal(0, loaded.LevelDataList[4].score);
        Assert.False(loaded.SoundOn);
        Assert.False(loaded.MusicOn);
    }

    [Fact]
    public void PausingTheAppSavesTheGame()
    {
        UseFreshDataFolder();
        GameObject go = new GameObject("Scene");
        // The object stays inactive while Scene and its playList are set, so Awake on reactivation
        // sees the list.
        go.active = false;
        Scene scene = go.AddComponent<Scene>();
        scene.playList = new AudioClip[] { new AudioClip("Song", 60f) };
        go.active = true;
        Blackboard.gameState.LevelDataList[4].score = 777;

        // OnApplicationPause is non-public, so it is invoked by reflection with true.
        typeof(Scene).GetMethod("OnApplicationPause", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scene, new object[] { true });

        GameState saved;
        DataSerializer.Load(out saved);
        Assert.Equal(777, saved.LevelDataList[4].score);
    }
}
