/*
 * Checks the game's rules in this process by calling Blackboard, DataSerializer, GameManager,
 * LocalizationManager, FixedSpriteFont, BravoMaths, Validators, Logger and QualityManager, plus
 * one full Run of the example. The tests share Blackboard statics and the save path from
 * SaveTests.UseFreshDataFolder. So each test sets what it reads first and restores debug and
 * logLevel in finally blocks.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The game's rules: unlocking, the save, scores, texts, text fitting, maths, logging, quality.</summary>
public class RuleTests
{
    [Fact]
    public void TheUnlockedSetCyclesEveryThreeDaysAndLockedDaysWrapRound()
    {
        Blackboard.gameState = new GameState();
        // The expected set is the number of whole three-day periods since first play, taken modulo
        // four: 3 days gives 1, 9 gives 3, and 12 and 14 give 4, which wraps to 0.
        int[] daysPlayed = { 0, 2, 3, 6, 9, 12, 14 }, sets = { 0, 0, 1, 2, 3, 0, 0 };
        for (int i = 0; i < daysPlayed.Length; i++)
        {
            Blackboard.gameState.FirstPlayedDate = DateTime.Today.AddDays(-daysPlayed[i]);
            Assert.Equal(sets[i], Blackboard.GetUnlockedLevelSet());
        }

        // At seven days set 2 is open, so level 6 reports -1. Level 9 opens on day 9 (2 days
        // left), level 0 on day 12 (5 left) and level 3 on day 15 (8 left).
        Blackboard.gameState.FirstPlayedDate = DateTime.Today.AddDays(-7);
        Assert.Equal(-1, Blackboard.GetLevelLockedRemainingDays(6));
        Assert.Equal(2, Blackboard.GetLevelLockedRemainingDays(9));
        Assert.Equal(5, Blackboard.GetLevelLockedRemainingDays(0));
        Assert.Equal(8, Blackboard.GetLevelLockedRemainingDays(3));
    }

    [Fact]
    public void ABrokenSaveGivesANewStateAShortOneIsPaddedAndDebugUnlocks()
    {
        string folder = SaveTests.UseFreshDataFolder();
        // A save cut off mid-element can't be read, so loading falls back to a new state with 13
        // entries and FirstExecution set.
        File.WriteAllText(Path.Combine(folder, "zombiebrain.sav"), "<GameState><LevelDataList>");
        GameState loaded;
        DataSerializer.Load(out loaded);
        Assert.Equal(13, loaded.LevelDataList.Length);
        Assert.True(loaded.FirstExecution);

        Blackboard.gameState = new GameState();
        // Only five entries are saved; loading pads the list back to 13 and leaves the added
        // entries at zero.
        Blackboard.gameState.LevelDataList = new GameState.LevelData[5];
        for (int i = 0; i < 5; i++)
        {
            Blackboard.gameState.LevelDataList[i] = new GameState.LevelData();
            Blackboard.gameState.LevelDataList[i].score = i + 1;
        }
        Blackboard.SaveGame();
        DataSerializer.Load(out loaded);
        Assert.Equal(13, loaded.LevelDataList.Length);
        Assert.Equal(5, loaded.LevelDataList[4].score);
        Assert.Equal(0, loaded.LevelDataList[12].score);
        Assert.False(loaded.HasPurchasedGame);

        // Debug makes the same file load as purchased; finally turns it off again for later tests.
        Blackboard.debug = true;
        try
        {
            DataSerializer.Load(out loaded);
            Assert.True(loaded.HasPurchasedGame);
        }
        finally { Blackboard.debug = false; }
    }

    [Fact]
    public void UploadingKeepsTheBestSumsTheTotalAndIgnoresTheTotalSlot()
    {
        GameManager manager = EngineHost.Asset(() => new GameObject("GameManager").AddComponent<GameManager>());
        Blackboard.gameState = new GameState();

        // Index 11 keeps its best, 250. Slot 12 holds the sum of the bests, 100 + 250 = 350, so
        // the writes to 12 and to the out-of-range 13 change nothing.
        manager.UploadAndStoreScore(0, 100);
        manager.UploadAndStoreScore(11, 250);
        manager.UploadAndStoreScore(11, 200);
        manager.UploadAndStoreScore(12, 9999);
        manager.UploadAndStoreScore(13, 9999);

        Assert.Equal(250, Blackboard.gameState.LevelDataList[11].score);
        Assert.Equal(350, Blackboard.gameState.LevelDataList[12].score);
    }

    [Fact]
    public void TextsComeFromTheLanguageColumnAndFallBackToTheirKey()
    {
        LocalizationManager texts = ScriptableObject.CreateInstance<LocalizationManager>();
        texts.TextFileName = "rules";

        // There is no Italian column, so loading fails and GetText returns an empty string, not
        // the key.
        Assert.False(texts.LoadLanguage(SystemLanguage.Italian));
        Assert.False(texts.hasLanguageLoaded());
        Assert.Equal(string.Empty, texts.GetText("HELLO"));

        Assert.True(texts.LoadLanguage("es"));
        Assert.Equal("Hola", texts.GetText("HELLO"));
        Assert.Equal("Vacio", texts.GetText("EMPTY"));
        // SHORT has no Spanish cell and falls back to its key, while AFTER, further on, still
        // reads its own text.
        Assert.Equal(2, texts.GetTextLines("LINES"));
        Assert.Equal("SHORT", texts.GetText("SHORT"));
        Assert.Equal("Despues", texts.GetText("AFTER"));

        // English loads by its upper-case name; a later load with "en" reports false and English
        // stays loaded. Empty cells and unknown keys give back the key, and an unknown key counts
        // zero lines.
        Assert.True(texts.LoadLanguage("ENGLISH"));
        Assert.False(texts.LoadLanguage("en"));
        Assert.Equal("English", texts.getLanguageLoaded());
        Assert.Equal("EMPTY", texts.GetText("EMPTY"));
        Assert.Equal("MISSING", texts.GetText("MISSING"));
        Assert.Equal(3, texts.GetTextLines("LINES"));
        Assert.Equal(0, texts.GetTextLines("MISSING"));
        Assert.Equal("Hello Zed", texts.replaceTextTag(texts.GetText("GREETING"), "<name>", "Zed"));
        Assert.Equal("Hello", texts.replaceTextTag("Hello", "<name>", "Zed"));
        Assert.Equal("German", texts.NormalizeLanguage("de"));
        Assert.Equal("English", texts.NormalizeLanguage("xx"));
    }

    [Fact]
    public void FixedTextWrapsToTheZoneOrScalesDownToFitIt()
    {
        SceneBuilder.Fresh();
        FixedSpriteFont text = new GameObject("Text").AddComponent<FixedSpriteFont>();
        exSpriteFont font = text.GetComponent<exSpriteFont>();

        text.setText("aaaa bbbb cccc");
        Assert.Equal("aaaa bbbb cccc", font.text);

        // A 100 by 50 zone breaks the text at spaces, with each line ending in a newline, and the
        // scale stays at one.
        text.drawableZone = new Vector2(100f, 50f);
        text.setText("aaaa bbbb cccc");
        Assert.Equal("aaaa bbbb\ncccc\n", font.text);
        Assert.Equal(Vector3.one, text.transform.localScale);

        // A word too wide for the zone shrinks on x only, where 0.5 means twice the zone's width.
        // keepAspectRatio then copies that factor to y.
        text.resizeTextWidth = true;
        text.setText("aaaaaaaaaaaaaaaaaaaa");
        Assert.Equal(new Vector3(0.5f, 1f, 0f), text.transform.localScale);
        text.keepAspectRatio = true;
        text.updateScale();
        Assert.Equal(new Vector3(0.5f, 0.5f, 0f), text.transform.localScale);
    }

    [Fact]
    public void BravoMathsStepsSnapsClampsAndConverts()
    {
        // NearValue steps toward the target by at most the step and stops on it: 9 toward 10 by 3
        // gives 10.
        Assert.Equal(3f, BravoMaths.NearValue(0f, 10f, 3f));
        Assert.Equal(7f, BravoMaths.NearValue(10f, 0f, 3f));
        Assert.Equal(10f, BravoMaths.NearValue(9f, 10f, 3f));
        Assert.Equal(2f, BravoMaths.NearValueElastic(0f, 10f, 2f, 0.1f), 4);
        Assert.Equal(10f, BravoMaths.NearValueElastic(0f, 10f, 20f, 0.1f));
        // Clamp holds the middle argument between the other two.
        Assert.Equal(0f, BravoMaths.Clamp(0f, -1f, 3f));
        Assert.Equal(3f, BravoMaths.Clamp(0f, 5f, 3f));
        Assert.Equal(90f, BravoMaths.GetAngle(Vector3.up, Vector3.right), 3);
        Assert.Equal(0f, BravoMaths.GetAngle(Vector3.up, Vector3.up * 1.0001f), 3);
        Quaternion turn = Quaternion.AngleAxis(90f, Vector3.up);
        // A rotation put into a matrix and read back matches to within 0.00001 in each component.
        Quaternion back = BravoMaths.QuaternionFromMatrix(Matrix4x4.TRS(Vector3.zero, turn, Vector3.one));
        Assert.Equal(new[] { turn.x, turn.y, turn.z, turn.w }, new[] { back.x, back.y, back.z, back.w }, (a, b) => Math.Abs(a - b) < 1e-5);
    }

    [Fact]
    public void RangesAreInclusiveAndTheLoggerFiltersByLevelOnlyInDebug()
    {
        Assert.True(Validators.validRange(0f, 1f, 0f));
        Assert.True(Validators.validRange(0f, 1f, 1f));
        Assert.False(Validators.validRange(0f, 1f, 1.01f));
        Assert.False(Validators.validRange(0f, 1f, -0.01f));

        TextWriter saved = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // With debug off even errors are silent. At WARNINGS level, Log is dropped and
            // warnings and errors print with their prefixes.
            Logger.LogError("silent");
            Blackboard.debug = true;
            Blackboard.logLevel = Logger.LogLevel.WARNINGS;
            Logger.Log("hidden");
            Logger.LogWarning("warned");
            Logger.LogError("failed");
        }
        finally
        {
            Console.SetOut(saved);
            Blackboard.debug = false;
            Blackboard.logLevel = Logger.LogLevel.ALL;
        }
        Assert.Equal("Warning: warned\nError: failed\n", output.ToString().Replace("\r", string.Empty));
    }

    [Fact]
    public void AnAndroidPlayerGetsMediumQualityWithDecals()
    {
        SceneBuilder.Fresh();
        GameObject cam = new GameObject("Camera");
        MobileBloom bloom = cam.AddComponent<MobileBloom>();
        bloom.enabled = false;
        ColoredNoise noise = cam.AddComponent<ColoredNoise>();
        QualitySettings.antiAliasing = 4;

        // Adding the component registers it on Blackboard and sets medium quality: decals and
        // bloom on, noise off, and anti-aliasing lowered from 4 to 0. Disabling it unregisters it.
        QualityManager quality = cam.AddComponent<QualityManager>();

        Assert.Same(quality, Blackboard.qualityManager);
        Assert.True(quality.DecalsEnabled);
        Assert.True(bloom.enabled);
        Assert.False(noise.enabled);
        Assert.Equal(0, QualitySettings.antiAliasing);
        quality.enabled = false;
        Assert.Null(Blackboard.qualityManager);
    }

    [Fact]
    public void ASuitcaseNeverScoresPointsAreClampedAndTheComboStopsAtTwenty()
    {
        string blocks = string.Concat(System.Linq.Enumerable.Repeat("hit torso 2;hit torso 2;hit torso 2;frames 4;hit torso 2;", 8));
        // The suitcase shows no icon (activeCount=0) and the neck hit's points clamp to 10000.
        // After one neck hit plus 32 torso hits, the combo still shows x20.
        Run run = new Run().Start(Run.Play + Run.Swipe + "hit suitcase 5 NormalObstacle;hit suitcase 5;show HudIcon(Clone);hit neck 29;show HudIcon(Clone)/Points;frames 4;" + blocks + "show ComboMultiplier");

        Assert.Contains("activeCount=0 ", run.Shown("HudIcon(Clone)")[0]);
        Assert.Equal("10000", Run.Text(run.Shown("HudIcon(Clone)/Points")[0]));
        Assert.Equal("x20", Run.Text(run.Shown("ComboMultiplier")[0]));
    }
}
