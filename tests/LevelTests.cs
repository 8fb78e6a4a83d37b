/*
 * These checks play a level through scripts. Each builds a Run and starts it with a
 * semicolon-separated command line that begins with Run.Play, usually followed by Run.Swipe, then
 * steers it with hit, trigger, tap, drag and frames commands. Every show command prints one line
 * for the named object, and Shown(name) returns those lines in the order they were shown. Run.Text
 * and Run.Vector pull fields out of such lines, Has expects a line among the output, and SaveFile
 * holds the save. A Run given an earlier Run's Folder plays on the same save, which carries the
 * best score and the help counter from one round to the next.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>Playing a level from the start: main menu, level selection, a card tap.</summary>
public class LevelTests
{
    [Fact]
    public void ASwipeLaunchesTheZombieAlongTheCameraAndAShortOrSlowOneDoesNot()
    {
        // The first swipe is short (0.5, 0.5 to 0.5, 0.55) and drag 300 is a slow stroke. The
        // pelvis stays kinematic and at rest after both, and only Run.Swipe launches it.
        Run run = new Run().Start(Run.Play + "swipe 0.5 0.5 0.5 0.55;show pelvis;drag 300;show pelvis;show Main Camera;" + Run.Swipe +
            "show pelvis;frames 1;show SoundManager;show LaunchEffect(Clone)");

        string[] pelvis = run.Shown("pelvis");
        Assert.Contains("velocity=(0.0, 0.0, 0.0) kinematic=True", pelvis[0]);
        Assert.Contains("velocity=(0.0, 0.0, 0.0) kinematic=True", pelvis[1]);
        Assert.Contains("kinematic=False", pelvis[2]);
        float[] v = Run.Vector(pelvis[2], "velocity"), cam = Run.Vector(run.Shown("Main Camera")[0], "position");
        // The launch speed must lie between 670 and 674, and its upward part must be positive.
        Assert.InRange(Run.Distance(v, new float[3]), 670f, 674f);
        Assert.True(v[1] > 0f, "the floor limit lifts the launch");
        // Atan2(x, z) gives each heading about the vertical axis. The launch must follow the
        // direction from the camera to the origin within 0.05 rad, about 3 degrees.
        double launchYaw = Math.Atan2(v[0], v[2]), cameraYaw = Math.Atan2(0f - cam[0], 0f - cam[2]);
        Assert.InRange(launchYaw - cameraYaw, -0.05, 0.05);
        // One frame after the launch, SoundManager has played the launch sound and the launch
        // effect is active.
        Assert.Contains("Launch", run.Shown("SoundManager")[0]);
        Assert.Contains("active=True", run.Shown("LaunchEffect(Clone)")[0]);
    }

    [Fact]
    public void HitsScoreByPartForceAndComboWhichFallsBackAndPeaksInThunder()
    {
        // Seven rounds of three neck hits, a four-frame pause and one more hit make 28 hits. They
        // drive the combo to its peak, where Beam1 is expected to be active.
        string thunder = string.Concat(Enumerable.Repeat("hit neck 2;hit neck 2;hit neck 2;frames 4;hit neck 2;", 7));
        Run run = new Run().Start(Run.Play + Run.Swipe + "hit neck 5;show HudIcon(Clone)/Points;show ComboMultiplier;" +
            "hit leftArm 5;hit leftArm 5;hit leftArm 5;show HudIcon(Clone);show HudScore;frames 90;show HudScore;show ComboMultiplier;" +
            "hit neck 2;" + thunder + "show Beam1");

        // A neck hit of 5 shows 2000 points on its icon and lifts the combo to x2.
        Assert.Equal("2000", Run.Text(run.Shown("HudIcon(Clone)/Points")[0]));
        Assert.Equal("x2", Run.Text(run.Shown("ComboMultiplier")[0]));
        Assert.Contains("activeCount=3 ", run.Shown("HudIcon(Clone)")[0]);
        // The HUD score still reads 0 just after the hits and 3750 after 90 frames, so hit points
        // reach the score over time. By then the combo has fallen back to x1.
        Assert.Equal("0", Run.Text(run.Shown("HudScore")[0]));
        Assert.Equal("3750", Run.Text(run.Shown("HudScore")[1]));
        Assert.Equal("x1", Run.Text(run.Shown("ComboMultiplier")[1]));
        Assert.Contains("active=True", run.Shown("Beam1")[0]);
    }

    [Fact]
    public void AHardHitBreaksALimbAndAHarderOneSeversItInSlowMotion()
    {
        Run run = new Run().Start(Run.Play + Run.Swipe + "hit leftArm 16;show HudIcon(Clone)/Points;show HudIcon(Clone);show leftArm;" +
            "hit rightArm 40;frames 1;show rightArm;show BloodSplat(Clone);frames 150;show FinalScores;frames 150;show FinalScores");

        // A leftArm hit of 16 scores 9120 with an ArmBreak icon, yet the arm stays joined to the
        // torso. A rightArm hit of 40 removes the joint, starts a blood fountain and leaves one
        // blood splat.
        Assert.Equal("9120", Run.Text(run.Shown("HudIcon(Clone)/Points")[0]));
        Assert.Contains("sprite=ArmBreak", run.Shown("HudIcon(Clone)")[0]);
        Assert.Contains("joint=torso", run.Shown("leftArm")[0]);
        Assert.DoesNotContain("joint=", run.Shown("rightArm")[0]);
        Assert.Contains("Blood Fountain", run.Shown("rightArm")[0]);
        Assert.StartsWith("BloodSplat(Clone): count=1 ", run.Shown("BloodSplat(Clone)")[0]);
        // The results stay hidden 150 frames after the severing and are shown by 300.
        Assert.Contains("active=False", run.Shown("FinalScores")[0]);
        Assert.Contains("active=True", run.Shown("FinalScores")[1]);
    }

    [Fact]
    public void EachObstacleDoesItsPart()
    {
        Run parts = new Run().Start(Run.Play + Run.Swipe + "hit leftLeg 5 SpikesObstacle;show SpikesObstacle;show HudIcon(Clone)/Points;frames 60;" +
            "hit pelvis 5 SpringObstacle;show pelvis;show SpringObstacle;frames 31;show SpringObstacle;frames 60;" +
            "hit torso 5 BreakableObstacle;show BreakableObstacle;show ComboMultiplier;show HudIcon(Clone)");
        // The spikes pin the left leg, leaving it kinematic and joined to them, and score 600. The
        // spring sets the pelvis moving at 15 upward and turns its own collider off until 31
        // frames later. The glass goes inactive, raises the combo to x2 and shows a Cristals icon.
        Assert.Contains("kinematic=True joint=leftLeg", parts.Shown("SpikesObstacle")[0]);
        Assert.Equal("600", Run.Text(parts.Shown("HudIcon(Clone)/Points")[0]));
        Assert.Contains("velocity=(0.0, 15.0, 0.0)", parts.Shown("pelvis")[0]);
        Assert.Contains("collider=False", parts.Shown("SpringObstacle")[0]);
        Assert.Contains("collider=True", parts.Shown("SpringObstacle")[1]);
        Assert.Contains("active=False", parts.Shown("BreakableObstacle")[0]);
        Assert.Equal("x2", Run.Text(parts.Shown("ComboMultiplier")[0]));
        Assert.Contains("sprite=Cristals", parts.Shown("HudIcon(Clone)")[0]);

        Run barrel = new Run().Start(Run.Play + Run.Swipe + "hit torso 5 ExplosiveObstacle;show ExplosiveObstacle;show FireParticleContainer;show torso;frames 220;show FinalScoresValue");
        // The barrel hides itself, lights its fire container and sets the torso moving.
        Assert.Contains("active=False", barrel.Shown("ExplosiveObstacle")[0]);
        Assert.Contains("active=True", barrel.Shown("FireParticleContainer")[0]);
        Assert.DoesNotContain("velocity=(0.0, 0.0, 0.0)", barrel.Shown("torso")[0]);
        // 1375 - 1000 = 375, which is fifteen ticks of 25, or 4.5 s of fire within the 220 frames.
        Assert.Equal("1375", Run.Text(barrel.Shown("FinalScoresValue")[0])); // 1000 for the blast, 25 each 0.3 s of fire

        Run blades = new Run().Start(Run.Play + Run.Swipe + "trigger BladesObstacle torso;show BladesBase;frames 160;show BladesBase;show torso;frames 100;show FinalScoresValue");
        // The blades hold the torso and let go within 160 frames with the torso moving, and the
        // round ends at 1500.
        Assert.Contains("joint=torso", blades.Shown("BladesBase")[0]);
        Assert.DoesNotContain("joint=", blades.Shown("BladesBase")[1]);
        Assert.DoesNotContain("velocity=(0.0, 0.0, 0.0)", blades.Shown("torso")[0]);
        Assert.Equal("1500", Run.Text(blades.Shown("FinalScoresValue")[0]));

        Run crusher = new Run().Start(Run.Play + Run.Swipe + "trigger CrusherObstacle torso;frames 16;show TapObstacleButton;tap TapObstacleButton;tap TapObstacleButton;" +
            "frames 150;show TapObstacleButton;show torso;frames 100;show FinalScoresValue");
        // Sixteen frames after the crusher is triggered, the tap button is at y = -53. After two
        // taps and 150 frames it is at -260, the torso is moving, and the round scores 600.
        Assert.Contains("position=(1000.0, -53.0, 0.0)", crusher.Shown("TapObstacleButton")[0]);
        Assert.Contains("position=(1000.0, -260.0, 0.0)", crusher.Shown("TapObstacleButton")[1]);
        Assert.DoesNotContain("velocity=(0.0, 0.0, 0.0)", crusher.Shown("torso")[0]);
        Assert.Equal("600", Run.Text(crusher.Shown("FinalScoresValue")[0]));
    }

    [Fact]
    public void TheRoundEndsAtRestAndStoresAndReportsTheBest()
    {
        Run first = new Run().Start(Run.Play + Run.Swipe + "hit neck 5;frames 170;show FinalScoresValue;frames 70;show FinalScoresValue;show NewRecord;show NewRecordText;" +
            "tap ResultsMenuButton;frames 60");
        // After 170 frames the final score is still counting, anywhere from 1 to 1999, and it
        // reaches 2000 by 70 frames later.
        int counting = int.Parse(Run.Text(first.Shown("FinalScoresValue")[0]));
        Assert.InRange(counting, 1, 1999);
        Assert.Equal("2000", Run.Text(first.Shown("FinalScoresValue")[1]));
        Assert.DoesNotContain("scale=", first.Shown("NewRecord")[0]); // grown from nothing to full size
        Assert.Equal("2000", Run.Text(first.Shown("NewRecordText")[0]));
        // The best score is reported both for the level and for the Total board.
        first.Has("[GameCenter] reportScore 2000 zombie_level_1");
        first.Has("[GameCenter] reportScore 2000 Total");
        // The level list in the save must start and end with an entry scoring 2000, and the last
        // one must have rank 0.
        Assert.StartsWith("<LevelData><score>2000</score>", first.SaveFile.Split("<LevelDataList>")[1]);
        Assert.EndsWith("<LevelData><score>2000</score><rank>0</rank></LevelData></LevelDataList>", first.SaveFile.Split("<SoundOn>")[0]);

        // This round uses the same folder with a weaker hit. 1280 is no record, so NewRecord stays
        // at zero scale while its text and the Total report keep the earlier 2000.
        Run lower = new Run(first.Folder).Start(Run.Play + Run.Swipe + "hit neck 4;frames 260;show FinalScoresValue;show NewRecord;show NewRecordText");
        Assert.Equal("1280", Run.Text(lower.Shown("FinalScoresValue")[0]));
        Assert.Contains("scale=(0.0, 0.0, 0.0)", lower.Shown("NewRecord")[0]);
        Assert.Equal("2000", Run.Text(lower.Shown("NewRecordText")[0]));
        lower.Has("[GameCenter] reportScore 2000 Total");
    }

    [Fact]
    public void TheBarrelsFireLightsOnlyWhatIsStillJoinedToTheStruckPart()
    {
        const string Fires = "show torso/FireParticleContainer/Emitter;show pelvis/FireParticleContainer/Emitter";
        // With the right arm severed first, a barrel hit on it lights neither the torso's nor the
        // pelvis's fire. A hit on the still joined left arm lights both.
        Run severed = new Run().Start(Run.Play + Run.Swipe + "hit rightArm 40;hit rightArm 5 ExplosiveObstacle;" + Fires);
        Assert.All(severed.Lines.Where(l => l.Contains("/Emitter: ")), l => Assert.Contains("active=False", l));

        Run joined = new Run().Start(Run.Play + Run.Swipe + "hit leftArm 5 ExplosiveObstacle;" + Fires);
        Assert.All(joined.Lines.Where(l => l.Contains("/Emitter: ")), l => Assert.Contains("active=True", l));
    }

    [Fact]
    public void RetryFromTheHudOrTheResultsResetsTheRound()
    {
        Run run = new Run().Start(Run.Play + Run.Swipe + "hit rightArm 40;hit leftLeg 5 SpikesObstacle;hit torso 5 ExplosiveObstacle;frames 5;" +
            "tap HudRetryButton;frames 2;show rightArm;show pelvis;show HudScore;show ComboMultiplier;show SpikesObstacle;show ExplosiveObstacle;show HudIcon(Clone);" +
            Run.Swipe + "frames 160;show FinalScores;tap ResultsRetryButton;frames 2;show FinalScores;show HudRetryButton;show pelvis");

        // After the HUD retry the severed arm is joined to the torso again, and the pelvis is back
        // at (0, 0.8, 0) and kinematic. Score and combo are reset, the spikes hold nothing, the
        // barrel is back and no icon is active.
        Assert.Contains("joint=torso", run.Shown("rightArm")[0]);
        Assert.Contains("position=(0.0, 0.8, 0.0)", run.Shown("pelvis")[0]);
        Assert.Contains("kinematic=True", run.Shown("pelvis")[0]);
        Assert.Equal("0", Run.Text(run.Shown("HudScore")[0]));
        Assert.Equal("x1", Run.Text(run.Shown("ComboMultiplier")[0]));
        Assert.DoesNotContain("joint=", run.Shown("SpikesObstacle")[0]);
        Assert.Contains("active=True", run.Shown("ExplosiveObstacle")[0]);
        Assert.Contains("activeCount=0 ", run.Shown("HudIcon(Clone)")[0]);
        // After a second round the results show. Retrying from them hides the results, brings back
        // the HUD retry button and makes the pelvis kinematic again.
        Assert.Contains("active=True", run.Shown("FinalScores")[0]);
        Assert.Contains("active=False", run.Shown("FinalScores")[1]);
        Assert.Contains("active=True", run.Shown("HudRetryButton")[0]);
        Assert.Contains("kinematic=True", run.Shown("pelvis")[1]);
    }

    [Fact]
    public void PauseStopsTimeResumeRestartsItAndQuitSavesAndLeaves()
    {
        Run run = new Run().Start(Run.Play + Run.Swipe + "hit neck 5;tap HudMenuButton;frames 20;show PauseMenu;frames 150;show FinalScores;show ComboMultiplier;" +
            "tap PauseMenuSoundButton;tap PauseMenuMusicButton;show AudioSource0;show MusicAudioSource;tap PauseMenuReturnButton;frames 20;show PauseMenu;" +
            "frames 60;show ComboMultiplier;tap HudMenuButton;frames 20;tap PauseMenuQuitButton;frames 60");

        // Twenty frames after the menu button, the menu has slid to a y between -0.5 and 0.
        Assert.InRange(Run.Vector(run.Shown("PauseMenu")[0], "position")[1], -0.5f, 0f);
        // While the game is paused, 150 frames end no round and the combo stays at x2.
        Assert.Contains("active=False", run.Shown("FinalScores")[0]);
        Assert.Equal("x2", Run.Text(run.Shown("ComboMultiplier")[0]));
        // Both toggles mute. The pattern needs volume 0 followed by a space or the line end, so
        // 0.5 would not match.
        Assert.Matches(@"volume=0( |$)", run.Shown("AudioSource0")[0]);
        Assert.Matches(@"volume=0( |$)", run.Shown("MusicAudioSource")[0]);
        // After resume the menu sits near y = -250, and 60 more frames let the combo fall to x1.
        Assert.InRange(Run.Vector(run.Shown("PauseMenu")[1], "position")[1], -250f, -249.5f);
        Assert.Equal("x1", Run.Text(run.Shown("ComboMultiplier")[1]));
        // Quit ends on the level-select scene and saves both toggles as off.
        Assert.Equal("scene MenuLevelSelect", run.Lines.Last(l => l.StartsWith("scene ")));
        Assert.Contains("<SoundOn>false</SoundOn><MusicOn>false</MusicOn>", run.SaveFile);
    }

    [Fact]
    public void TheHelpScreenShowsOnTheFirstThreeLevelsPlayedAndItsButtonRemovesIt()
    {
        // The save is seeded with the help counter at 2, so the next level played is the third.
        string folder = SaveTests.Seed(state => state.HelpScreenCounter = 2);

        Run third = new Run(folder).Start(Run.Play + "show HelpScreen(Clone);tap HelpScreen(Clone)/AcceptBuyButton;frames 1;show HelpScreen(Clone);" +
            "tap HudMenuButton;frames 20;tap PauseMenuQuitButton;frames 60");
        // The help screen appears once and its accept button removes it. Quitting saves the
        // counter, so the fourth run shows none.
        Assert.StartsWith("HelpScreen(Clone): count=1 ", third.Shown("HelpScreen(Clone)")[0]);
        Assert.Equal("HelpScreen(Clone): count=0", third.Shown("HelpScreen(Clone)")[1]);

        Run fourth = new Run(folder).Start(Run.Play + "show HelpScreen(Clone)");
        Assert.Equal("HelpScreen(Clone): count=0", fourth.Shown("HelpScreen(Clone)")[0]);
    }

    [Fact]
    public void TheCameraOrbitsWithBothButtonsAndKeepsInFrontOfWalls()
    {
        // The drag 200 with both buttons orbits the camera. It starts 2 to 3.5 from the pelvis,
        // ends 4.8 to 5.2 away and more than 2 from where it was. The pelvis is still kinematic
        // afterwards, so no launch happened.
        Run run = new Run().Start(Run.Play + "show pelvis;show Main Camera;drag 200 both;frames 30;show Main Camera;show pelvis");

        float[] pelvis = Run.Vector(run.Shown("pelvis")[0], "position");
        float[] before = Run.Vector(run.Shown("Main Camera")[0], "position"), after = Run.Vector(run.Shown("Main Camera")[1], "position");
        Assert.InRange(Run.Distance(before, pelvis), 2f, 3.5f);
        Assert.InRange(Run.Distance(after, pelvis), 4.8f, 5.2f);
        Assert.True(Run.Distance(before, after) > 2f, "the camera went round the pelvis");
        Assert.Contains("kinematic=True", run.Shown("pelvis")[1]);
    }
}
