/*
 * These tests check single game components. Each builds a small scene with SceneBuilder, runs
 * frames through EngineHost.Step or SceneBuilder.Frames, and asserts on fields, sprite names and
 * transforms. Seven of the nine checks begin with SceneBuilder.Fresh. The sound and music checks
 * instead destroy the manager singleton's object and step one frame before reading Instance again.
 * Prefabs come from EngineHost.Asset, which takes a delegate that builds the object. TouchProbe
 * records, as strings in call order, which touch and drag callbacks the input manager makes on it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Touches every way an input can end, for the input test.</summary>
public class TouchProbe : MonoBehaviour, IToucheable, IDraggable
{
    /// <summary>
    /// The strings are not the method names ("dropped" for DragEndAction), and the input check
    /// compares whole sequences of them.
    /// </summary>
    public List<string> calls = new List<string>();

    public void TouchDownAction(DeviceInput touch) { calls.Add("down"); }
    public void TouchUpAction(DeviceInput touch) { calls.Add("up"); }
    public void TouchCancelledAction(DeviceInput touch) { calls.Add("cancelled"); }
    public void DragBeginAction(DeviceInput touch) { calls.Add("drag"); }
    public void DragginAction(DeviceInput touch) { calls.Add("dragging"); }
    public void DragEndAction(DeviceInput touch) { calls.Add("dropped"); }
}

/// <summary>The rules of the game's components: particles, buttons and input, the HUD, the ragdoll, the glass, sound and music.</summary>
public class ComponentRuleTests
{
    [Fact]
    public void ParticlesWaitRunTheirRepetitionsSwitchOffAndThePoolIsARing()
    {
        SceneBuilder.Fresh();
        ParticleController sparks = SceneBuilder.Particles(new GameObject("Sparks"), 0.5f, 0.2f);
        ParticleController.ParticleEmiterHandler handler = sparks.particlesSystem[0];
        handler.repeatable = true;
        handler.numberOfRepetitions = 2;
        // currentRepetitions starts equal to numberOfRepetitions. Both activations below expect
        // three runs, so activating again must restore the count rather than carry on from the
        // last round.
        handler.currentRepetitions = 2;
        handler.timeOff = 0.1f;

        for (int activation = 0; activation < 2; activation++)
        {
            sparks.Activate(true);
            // Twelve frames after Activate the emitter is still off, because the controller waits
            // before its first run.
            SceneBuilder.Frames(12);
            Assert.False(handler.particleSystem.enabled);
            int runs = 0;
            bool emitting = false;
            // The loop stops when the controller switches its object off. The 300-frame cap makes
            // a controller that never finishes fail the count instead of looping forever.
            for (int frame = 0; frame < 300 && sparks.gameObject.active; frame++)
            {
                EngineHost.Step();
                // A run is counted on the frame the system goes from not emitting to emitting. A
                // run lasting many frames therefore counts once, and each pause between
                // repetitions separates two runs.
                bool now = handler.particleSystem.enabled && handler.particleSystem.emit;
                if (now && !emitting) runs++;
                emitting = now;
            }
            Assert.Equal(3, runs); // the first run and two repetitions, each time it is activated
            Assert.False(sparks.gameObject.active);
            Assert.False(sparks.isActive);
        }

        ParticleController once = SceneBuilder.Particles(new GameObject("Once"), 0f, 0.1f);
        // With destructOnFinish set, the expected result is that the component is destroyed once
        // its single run ends, so it then compares equal to null.
        once.destructOnFinish = true;
        once.Activate(true);
        SceneBuilder.Frames(30);
        Assert.True(once == null);

        GameObject prefab = EngineHost.Asset(delegate
        {
            GameObject dust = new GameObject("Dust");
            SceneBuilder.Particles(dust, 0f, 0.1f);
            return dust;
        });
        // The pool holds three controllers cloned from the prefab under the Pool object.
        ParticleControllerPool pool = new ParticleControllerPool(3, prefab, new GameObject("Pool"));
        // There are four pops at x = 0, 1, 2 and 3. No free slot is left for the fourth, so it has
        // to wrap round to the first controller.
        ParticleController[] popped = Enumerable.Range(0, 4).Select(i => pool.pop(Vector3.right * i, Quaternion.identity)).ToArray();
        Assert.Equal(3, popped.Distinct().Count());
        Assert.Same(popped[0], popped[3]);
        // The reused controller takes the position of the latest pop, (3, 0, 0), and is active
        // again.
        Assert.Equal(Vector3.right * 3, popped[3].transform.position);
        Assert.True(popped[3].isActive);
    }

    [Fact]
    public void ButtonsKeepTheirStateForAnUnknownSpriteAndTogglesWrapRound()
    {
        SceneBuilder.Fresh();
        exAtlas atlas = SceneBuilder.Atlas("Play", "Play Click", "On", "Off", "Mute");
        SpriteButton button = SceneBuilder.Button<SpriteButton>("Play", null, atlas, "Play");
        // The atlas holds no sprite by this click name.
        button.buttonClickName = "Gone";
        ToggleButton toggle = SceneBuilder.Button<ToggleButton>("Toggle", null, atlas, "On");
        toggle.buttonStates = new List<string> { "On", "Off", "Mute" };
        EngineHost.Step();

        // With the click sprite missing, touching down leaves the state normal and the sprite
        // unchanged. Once the name is one the atlas holds, the same touch switches to click.
        button.TouchDownAction(null);
        Assert.Equal(SpriteButton.ButtonState.normal, button.getState());
        Assert.Equal("Play", button.GetComponent<exSprite>().spriteName);
        button.buttonClickName = "Play Click";
        button.TouchDownAction(null);
        Assert.Equal(SpriteButton.ButtonState.click, button.getState());

        // Each TouchUp moves to the next of the three states: On to Off here, then Off to Mute,
        // and Mute back round to On.
        toggle.TouchUpAction(null);
        Assert.Equal("Off", toggle.getCurrentState());
        toggle.TouchUpAction(null);
        toggle.TouchUpAction(null);
        Assert.Equal("On", toggle.getCurrentState());
        // An unknown name and index 3, one past the last of the three states, both leave the
        // toggle and its sprite on On.
        toggle.setState("Nope");
        toggle.setState(3);
        Assert.Equal("On", toggle.getCurrentState());
        Assert.Equal("On", toggle.GetComponent<exSprite>().spriteName);
    }

    /// <summary>
    /// Puts one touch at screen (320 + x, 480) in the given phase, then steps a frame so the input
    /// manager reads it.
    /// </summary>
    private static void Touch(TouchPhase phase, float x)
    {
        EngineHost.SetTouch(phase, new Vector2(320f + x, 480f), Vector2.zero);
        EngineHost.Step();
    }

    [Fact]
    public void ATouchLiftedOverAnotherObjectCancelsAndADragsEndIsNotAClick()
    {
        SceneBuilder.Fresh();
        // An orthographic camera at z = -10 becomes the input camera the touches go through.
        Camera cam = SceneBuilder.Obj("Camera", null, 0f).AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.orthographic = true;
        cam.orthographicSize = 480f;
        InputManager.Instance.inputCamera = cam;
        // A and B are built with -100 and 100, the same offsets the touches use, and each gets a
        // 50-unit box collider to be hit.
        TouchProbe a = SceneBuilder.Obj("A", null, -100f).AddComponent<TouchProbe>(), b = SceneBuilder.Obj("B", null, 100f).AddComponent<TouchProbe>();
        a.gameObject.AddComponent<BoxCollider>().size = new Vector3(50f, 50f, 1f);
        b.gameObject.AddComponent<BoxCollider>().size = new Vector3(50f, 50f, 1f);

        // The touch begins on A and ends over B. A gets down then cancelled, and B gets nothing
        // because the touch did not begin on it.
        Touch(TouchPhase.Began, -100f);
        Touch(TouchPhase.Ended, 100f);
        Assert.Equal(new[] { "down", "cancelled" }, a.calls);
        Assert.Empty(b.calls);

        a.calls.Clear();
        Touch(TouchPhase.Began, -100f);
        Touch(TouchPhase.Ended, -100f);
        Assert.Equal(new[] { "down", "up" }, a.calls);

        a.calls.Clear();
        // Two moves of 5 units each: the first begins the drag and the second is dragging. Ending
        // the touch then drops it with no up, so a drag never counts as a click.
        Touch(TouchPhase.Began, -100f);
        Touch(TouchPhase.Moved, -95f);
        Touch(TouchPhase.Moved, -90f);
        Touch(TouchPhase.Ended, -90f);
        Assert.Equal(new[] { "down", "drag", "dragging", "dropped" }, a.calls);

        a.calls.Clear();
        // A touch that stays over B reaches only B.
        Touch(TouchPhase.Began, 100f);
        Touch(TouchPhase.Ended, 100f);
        Assert.Empty(a.calls);
        Assert.Equal(new[] { "down", "up" }, b.calls);
    }

    [Fact]
    public void HudIconsHurryOutPastSixAndAnEleventhIsDropped()
    {
        SceneBuilder.Fresh();
        GameObject prefab = EngineHost.Asset(delegate
        {
            GameObject icon = new GameObject("Icon");
            icon.AddComponent<exSprite>().atlas = SceneBuilder.Atlas("ArmHit");
            SceneBuilder.Obj("Points", icon.transform, 0f).AddComponent<exSpriteFont>();
            return icon;
        });
        GameObject hud = new GameObject("Hud");
        IconList six = new IconList(hud, prefab);
        // Six icons and one 0.01 s update put the first child at y = -97.
        for (int i = 0; i < 6; i++) six.PushIcon("ArmHit", 10);
        six.Update(0.01f);
        Assert.Equal(-97f, hud.transform.GetChild(0).position.y, 3);

        GameObject busy = new GameObject("Busy Hud");
        IconList seven = new IconList(busy, prefab);
        // After eleven pushes the first child reaches -61 in the same 0.01 s, 36 units past the
        // six-icon case, so icons move faster beyond six. Only ten sprites exist because the
        // eleventh push was dropped.
        for (int i = 0; i < 11; i++) seven.PushIcon("ArmHit", 10);
        seven.Update(0.01f);
        Assert.Equal(-61f, busy.transform.GetChild(0).position.y, 3);
        Assert.Equal(10, busy.GetComponentsInChildren<exSprite>().Length);
        Assert.Equal("ArmHit", busy.GetComponentInChildren<exSprite>().spriteName);
    }

    [Fact]
    public void ThePauseMenuIgnoresTapsWhileItSlides()
    {
        SceneBuilder.Fresh();
        exAtlas atlas = SceneBuilder.Atlas("Button", "On", "Off");
        Hud hud = EngineHost.Asset(() => new GameObject("Hud").AddComponent<Hud>());
        GameObject menu = new GameObject("PauseMenu");
        SpriteButton resume = SceneBuilder.Button<SpriteButton>("PauseMenuReturnButton", menu.transform, atlas, "Button");
        SpriteButton quit = SceneBuilder.Button<SpriteButton>("PauseMenuQuitButton", menu.transform, atlas, "Button");
        foreach (string toggle in new[] { "PauseMenuSoundButton", "PauseMenuMusicButton" })
            SceneBuilder.Button<ToggleButton>(toggle, menu.transform, atlas, "On").buttonStates = new List<string> { "On", "Off" };
        PauseMenu pause = new PauseMenu(hud, menu);
        EngineHost.Step();

        // Resume is tapped while the menu slides in. The expected result is that the tap is
        // ignored and the menu ends shown.
        pause.Show();
        resume.TouchUpAction(null);
        // The loop allows at most 100 updates of 0.05 s, five seconds in all, for the slide to
        // finish.
        for (int i = 0; i < 100 && pause.IsAnimating; i++) pause.Update(0.05f);
        Assert.False(pause.IsHidden);

        // Resume now starts the slide out. Quit, tapped during that slide, is ignored, and the
        // menu still ends hidden.
        resume.TouchUpAction(null);
        Assert.True(pause.IsAnimating);
        quit.TouchUpAction(null);
        for (int i = 0; i < 100 && pause.IsAnimating; i++) pause.Update(0.05f);
        Assert.True(pause.IsHidden);
    }

    private static Rigidbody Body(string name, Transform parent)
    {
        return SceneBuilder.Obj(name, parent, 0f).AddComponent<Rigidbody>();
    }

    [Fact]
    public void IgnoredNamesPruneTheRagdollAndRipBlocksNeedAsManyReleases()
    {
        SceneBuilder.Fresh();
        GameObject zombie = new GameObject("zombie");
        Rigidbody pelvis = Body("pelvis", zombie.transform);
        Rigidbody arm = Body("arm", pelvis.transform), hand = Body("hand", arm.transform), leg = Body("leg", pelvis.transform);
        RagdollController ragdoll = zombie.AddComponent<RagdollController>();
        // Nodes named arm are left out, and so is hand below it. Pelvis and leg are set kinematic
        // when the ragdoll is switched off.
        ragdoll.IgnoreNodeNames = new[] { "arm" };

        ragdoll.setRagdollActive(false);
        Assert.True(pelvis.isKinematic && leg.isKinematic);
        Assert.False(arm.isKinematic || hand.isKinematic);

        GameObject part = new GameObject("part");
        FixedJoint joint = part.AddComponent<FixedJoint>();
        joint.breakForce = 500f;
        CollisionHandler handler = part.AddComponent<CollisionHandler>();
        // Rip blocks are counted. After two blocks, one release keeps the joint unbreakable at
        // 1.0E13, and the second release restores the original 500.
        handler.setRipBody(false);
        handler.setRipBody(false);
        handler.setRipBody(true);
        Assert.Equal(1.0E13f, joint.breakForce);
        handler.setRipBody(true);
        Assert.Equal(500f, joint.breakForce);
        // A release with no block outstanding, followed by a block and its release, still ends at
        // 500.
        handler.setRipBody(true);
        handler.setRipBody(false);
        handler.setRipBody(true);
        Assert.Equal(500f, joint.breakForce);
    }

    [Fact]
    public void BrokenGlassPushesThePartAwayFromWhereItStruck()
    {
        SceneBuilder.Fresh();
        BreakableObstacle glass = SceneBuilder.Obj("Glass", null, 10f).AddComponent<BreakableObstacle>();
        BoxCollider pane = glass.gameObject.AddComponent<BoxCollider>();
        glass.prefabCristals = EngineHost.Asset(delegate
        {
            GameObject cristals = new GameObject("Cristals");
            cristals.AddComponent<ParticleAnimator>();
            return cristals;
        });
        glass.breakSound = new AudioClip("Glass", 0.8f);
        glass.additionalForce = 50f;
        Rigidbody part = Body("part", null);
        // The part sits at x = 9 and the contact is at x = 9.5, so away from the contact is 9 -
        // 9.5 = -0.5. The check therefore expects a velocity with negative x and zero y.
        part.transform.position = new Vector3(9f, 0f, 0f);
        part.gameObject.AddComponent<FixedJoint>();
        part.gameObject.AddComponent<CollisionHandler>().listener += glass.Collide;

        // The part's CollisionHandler passes this collision to glass.Collide through the listener
        // added above.
        EngineHost.ReportCollision(part.gameObject.AddComponent<BoxCollider>(), pane, -Vector3.right, -Vector3.right, new Vector3(9.5f, 0f, 0f), -Vector3.right);

        Assert.False(glass.gameObject.active);
        Assert.True(part.velocity.x < 0f && part.velocity.y == 0f, "pushed from the contact point: " + part.velocity);
    }

    [Fact]
    public void AnEleventhSoundTakesTheLeastRecentlyUsedSourceAndBadVolumesAreRefused()
    {
        // Destroying the singleton's object and stepping once means the manager used below is not
        // one that earlier checks have played on.
        Object.Destroy(SoundManager.Instance.gameObject);
        EngineHost.Step();
        SoundManager sounds = SoundManager.Instance;
        AudioClip[] clips = Enumerable.Range(0, 11).Select(i => new AudioClip("Clip " + i, 100f)).ToArray();
        foreach (AudioClip clip in clips)
        {
            // Playing one clip a frame gives each source a distinct last-used frame. With 100 s
            // clips none ends, so the eleventh clip must take the source of clip 0, the least
            // recently used.
            sounds.Play2DSound(clip);
            EngineHost.Step();
        }

        AudioSource[] sources = sounds.GetComponentsInChildren<AudioSource>();
        // The playing clips are sorted by their index so the comparison does not depend on source
        // order; they must be clips 1 to 10.
        Assert.Equal(clips.Skip(1), sources.Where(s => s.isPlaying).Select(s => s.clip).OrderBy(c => System.Array.IndexOf(clips, c)));
        sounds.setVolume(0.5f);
        // 1.5 and -0.1 lie outside 0 to 1 and are refused, so every source keeps 0.5.
        sounds.setVolume(1.5f);
        sounds.setVolume(-0.1f);
        Assert.All(sources, s => Assert.Equal(0.5f, s.volume));
    }

    [Fact]
    public void TheNextSongDiffersFromTheCurrentOneAndASingleSongRepeats()
    {
        Object.Destroy(MusicManager.Instance.gameObject);
        EngineHost.Step();
        MusicManager music = MusicManager.Instance;
        // The songs last 0.2 s, and the check takes that to be six frames, which is 1/30 s a
        // frame.
        AudioClip[] songs = { new AudioClip("A", 0.2f), new AudioClip("B", 0.2f) };
        music.playList.AddRange(songs);
        music.playMusic(songs[0], true);
        AudioClip current = songs[0];
        int changes = 0, frames = 0, longest = 0;
        // Over 90 frames about fifteen six-frame songs play if one follows each ending. So at
        // least ten changes are expected, and no run of one clip lasts past 7 frames.
        for (int i = 0; i < 90; i++)
        {
            EngineHost.Step();
            // frames counts consecutive frames on the same clip and drops to 0 on a change, which
            // is also how the change gets counted.
            frames = music.audioSource.clip == current ? frames + 1 : 0;
            if (frames == 0) changes++;
            current = music.audioSource.clip;
            longest = System.Math.Max(longest, frames);
        }
        Assert.True(changes >= 10, "a song follows each one that ends");
        Assert.InRange(longest, 5, 7); // a song of 6 frames is never followed by itself
        // 2 is brought down to 1 rather than refused.
        music.setVolume(2f);
        Assert.Equal(1f, music.audioSource.volume);

        // With a single song in the list the next pick can only be that song, and it must play
        // again.
        music.playList.Clear();
        music.playList.Add(songs[1]);
        SceneBuilder.Frames(10);
        Assert.Same(songs[1], music.audioSource.clip);
        Assert.True(music.audioSource.isPlaying);
        // The list now holds the same song twice. A pick that insisted on a different song could
        // loop forever, so the frames run on a task with a five-second wait.
        music.playList.Add(songs[1]);
        System.Threading.Tasks.Task stepping = System.Threading.Tasks.Task.Run(() => SceneBuilder.Frames(10));
        bool repeated = stepping.Wait(5000);
        if (!repeated) music.playList[0] = songs[0]; // ends a pick that never ends, so no frame runs on beside the next test
        stepping.Wait(5000);
        Assert.True(repeated, "the same song twice in the list repeats");
        Assert.True(music.audioSource.isPlaying);

        music.setVolume(0.5f);
        // This plays a 100 s song with a third argument of 1. Sixty frames, two seconds at 1/30 s
        // a frame, follow, and the cross-fade should settle at the 0.5 set just before.
        music.playMusic(new AudioClip("Long", 100f), true, 1f);
        SceneBuilder.Frames(60);
        Assert.Equal(0.5f, music.audioSource.volume, 3); // a cross-fade ends at the set volume
    }
}
