/*
 * Drives the game through scripted runs. Each test builds a Run, hands Start a semicolon-separated
 * script of frames, show, tap, drag and key commands, then checks the recorded lines, the
 * snapshots and the save file. Shown(name) returns one entry per show of that name, in script
 * order, so an index picks a particular show command. Two tests start a fresh Run from an existing
 * folder, one written by an earlier run and one seeded through SaveTests.Seed, to check that state
 * carries into a new start.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>What runs from the start: main menu, level selection, the test scenes, quitting.</summary>
public class StartTests
{
    [Fact]
    public void StartShowsTheMenuFadesTheSplashAndStartsTheServices()
    {
        // Repeating a single frame followed by a show of Eyelid 210 times gives one snapshot per
        // frame, so the blink can be followed frame by frame.
        Run run = new Run().Start("frames 70;show Splash;frames 10;show Splash;show GameManager;" + string.Concat(Enumerable.Repeat("frames 1;show Eyelid;", 210)) + "quit");

        run.Has("scene MainMenu");
        Assert.Contains("active=True", run.Shown("Splash")[0]);
        Assert.Contains("active=False", run.Shown("Splash")[1]);
        Assert.StartsWith("GameManager: count=1 ", run.Shown("GameManager")[0]);
        run.Has("[GameCenter] authenticateLocalPlayer");
        run.Has("[Flurry] startSession YOUR_FLURRY_APPLICATION_ID");
        Assert.Contains(run.Lines, l => l.StartsWith("[Mobclix] createBannerAndroid"));
        // Each snapshot becomes 1 when active and 0 otherwise; the pattern requires inactive, then
        // one to four active frames, then inactive again, so a string containing 0110 passes.
        Assert.Matches("0(1){1,4}0", string.Concat(run.Shown("Eyelid").Select(l => l.Contains("active=True") ? 1 : 0))); // the eyelid blinks
        Assert.Contains("<FirstExecution>false</FirstExecution>", run.SaveFile);
        Assert.Contains("<FirstPlayedDate>" + DateTime.Today.ToString("yyyy-MM-dd") + "T00:00:00</FirstPlayedDate>", run.SaveFile);
    }

    [Fact]
    public void TogglesChangeVolumeAndTheSaveAndANewStartAppliesThem()
    {
        Run first = new Run().Start("frames 2;tap Music Button;tap Sound Button;show MusicAudioSource;show AudioSource0");

        // The space-or-end anchor stops a value such as 0.5 from matching as zero.
        Assert.Matches(@"volume=0( |$)", first.Shown("MusicAudioSource")[0]);
        Assert.Matches(@"volume=0( |$)", first.Shown("AudioSource0")[0]);
        Assert.Contains("<SoundOn>false</SoundOn><MusicOn>false</MusicOn>", first.SaveFile);

        // Reusing first.Folder makes this start read the save the first run wrote.
        Run second = new Run(first.Folder).Start("frames 2;show Music Button;show MusicAudioSource");
        Assert.EndsWith("sprite=MusicOff", second.Shown("Music Button")[0]);
        Assert.Matches(@"volume=0( |$)", second.Shown("MusicAudioSource")[0]);
    }

    [Fact]
    public void PlayGoesThroughTheTransitionAndBackReturnsToTheMenu()
    {
        // Play is tapped twice, and the count=1 checks below confirm that the second tap adds no
        // second LoadingScene or transition.
        Run run = new Run().Start("frames 1;tap 1 - Play Button;tap 1 - Play Button;show LoadingScene;show DefaultTransition(Clone);" +
            "frames 8;show Fade;frames 60;show LoadingScene;tap Back Button;frames 75;show GameManager");

        Assert.StartsWith("LoadingScene: count=1 ", run.Shown("LoadingScene")[0]);
        Assert.StartsWith("DefaultTransition(Clone): count=1 ", run.Shown("DefaultTransition(Clone)")[0]);
        int empty = Array.IndexOf(run.Lines, "scene empty");
        // The invariant culture keeps the decimal point fixed on any machine, and an alpha between
        // 0.1 and 0.9 means the fade was caught midway.
        float alpha = float.Parse(run.Shown("Fade")[0].Split("alpha=")[1], System.Globalization.CultureInfo.InvariantCulture);
        Assert.InRange(alpha, 0.1f, 0.9f);
        Assert.True(empty > Array.IndexOf(run.Lines, run.Shown("Fade")[0]), "the menu is left only once the fade is in");
        // Searching from the index of the empty scene proves that level select loads after it.
        Assert.Equal("scene MenuLevelSelect", run.Lines[Array.IndexOf(run.Lines, "scene MenuLevelSelect", empty)]);
        Assert.Equal(1, run.Count("scene MenuLevelSelect"));
        Assert.Equal("LoadingScene: count=0", run.Shown("LoadingScene")[1]);
        // One MainMenu line is from startup and the other is from returning via Back.
        Assert.Equal(2, run.Count("scene MainMenu"));
        Assert.StartsWith("GameManager: count=1 ", run.Shown("GameManager")[0]);
    }

    [Fact]
    public void ADragMovesTheCameraToTheNearestCardAndCardsShowTheSavedBests()
    {
        string folder = SaveTests.Seed(state => state.LevelDataList[1].score = 1234);

        Run run = new Run(folder).Start(Run.ToLevelSelect + "show LevelCard02/ScoreText;drag -150;show Main Camera;frames 60;show Main Camera");

        Assert.EndsWith("text=\"1234\"", run.Shown("LevelCard02/ScoreText")[0]);
        // The first reading is taken right after the drag, so an x between 52.5 and 60 shows the
        // camera still moving; 60 frames later it sits at 75.
        Assert.InRange(float.Parse(run.Shown("Main Camera")[0].Split("position=(")[1].Split(',')[0], System.Globalization.CultureInfo.InvariantCulture), 52.5f, 60f);
        Assert.Contains("position=(75.0, 0.0, -50.0)", run.Shown("Main Camera")[1]);
    }

    [Fact]
    public void ATapOnASettledCardLoadsItsLevelButNotDuringADrag()
    {
        Run run = new Run().Start(Run.ToLevelSelect + "drag 40;frames 60;show LevelCard01;drag -150;frames 60;tap LevelCard02/CardBackgroundTop;frames 40");

        Assert.StartsWith("LevelCard01: count=1 ", run.Shown("LevelCard01")[0]);
        // Level02 may only load after the snapshot that follows the first drag has settled.
        Assert.True(Array.IndexOf(run.Lines, "scene Level02") > Array.IndexOf(run.Lines, run.Shown("LevelCard01")[0]));
        run.Has("[Flurry] logEvent PlayedLevel_eLevel02 False");
    }

    [Fact]
    public void CoreTestButtonsSwapTheTestScenesAndTheLabelIsLocalized()
    {
        Run run = new Run().Start("frames 2;show Label;tap Button;frames 60;show Label;tap Button;frames 60", "CoreTest");

        Assert.EndsWith("text=\"Core test\"", run.Shown("Label")[0]);
        // Output holds the raw text, so the newlines inserted by wrapping can be matched.
        Assert.Contains("text=\"Core test\ntwo\n\"", run.Output); // wrapped to the zone
        Assert.Equal(new[] { "scene CoreTest", "scene empty", "scene CoreTest2", "scene empty", "scene CoreTest" },
            Array.FindAll(run.Lines, l => l.StartsWith("scene ")));
    }

    [Fact]
    public void EscapeQuitsAndTheSaveIsWrittenOnQuit()
    {
        Run run = new Run().Start("frames 2;key Escape;show Main Node");

        // FindLastIndex skips trailing empty lines, so the last real line must be quit.
        Assert.Equal("quit", run.Lines[Array.FindLastIndex(run.Lines, l => l.Length > 0)]);
        // No Main Node snapshot exists because the show after Escape never ran.
        Assert.Empty(run.Shown("Main Node"));
        Assert.Contains("<GameState", run.SaveFile);
    }
}
