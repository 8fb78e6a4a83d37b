// The level layout, registered under the twelve level scene names that the level cards load, and the
// physics engine's reports for it: `hit` (a collision, then a joint break when the force on the
// part's joint passes its breakForce) and `trigger`.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Lays out a level in code and plays the physics events that the commands ask for. Register names
/// three layers and maps each level scene name, Level01 upward, to Build, which places the ground
/// and wall, builds the ragdoll, the following camera with its launch component, the HUD and the
/// obstacles, and wires them into a PlayingState. Hit and Trigger look objects up through
/// Commands.Find, move the whole ragdoll so the named part sits at the contact point, and then
/// report the event to EngineHost. Hit also breaks the part's joint when the implied force exceeds
/// its breakForce.
/// </summary>
internal static class Level
{
    /// <summary>One physics step of 1/50 s turns a hit's impulse into the force on the part's joint.</summary>
    private const float physicsStep = 0.02f;
    /// <summary>
    /// Layer numbers shared by Register, the zombie parts, the ground (decal layer), the wall, and
    /// the camera's collision mask.
    /// </summary>
    private const int zombieLayer = 8, decalLayer = 9, wallLayer = 10;

    internal static void Register()
    {
        EngineHost.DefineLayer(zombieLayer, "zombie");
        EngineHost.DefineLayer(decalLayer, "DecalEnabled");
        EngineHost.DefineLayer(wallLayer, "Wall");
        // The loop counts from one and pads to two digits, so i = 3 registers "Level03"; Menus
        // builds each card's levelScene the same way, so the card names and these scene names
        // match.
        for (int i = 1; i <= (int)Blackboard.eLevelId.eLevelCount; i++) EngineHost.RegisterScene("Level" + i.ToString("00"), Build);
    }

    /// <summary>hit PART SPEED [OBJECT]: PART strikes OBJECT (default the ground) at SPEED.</summary>
    internal static bool Hit(string[] args)
    {
        GameObject part = Commands.Find(args[0]);
        // The third word is optional; without it the part strikes the object named "Ground".
        GameObject other = Commands.Find(args.Length > 2 ? args[2] : "Ground");
        // A bad name only prints a message; returning true lets the command go on and step its
        // frame as usual.
        if (part == null || other == null || part.collider == null || other.collider == null)
        {
            Console.WriteLine("hit: no such part or object");
            return true;
        }
        // Parsed with the invariant culture so that "2.5" reads the same under any locale.
        float speed = float.Parse(args[1], CultureInfo.InvariantCulture);
        float mass = part.rigidbody != null ? part.rigidbody.mass : 1f;
        // The contact point is the spot on the other object's bounds nearest the part's centre,
        // and the normal points from there back to the part. Example: the ground's top is at y =
        // 0, so a part at (2, 3, 0) gets point (2, 0, 0) and normal (0, 1, 0).
        Vector3 point = other.collider.ClosestPointOnBounds(part.transform.position);
        Vector3 normal = (part.transform.position - point).normalized;
        // When the part's centre lies inside the bounds, the closest point is the centre itself
        // and the difference is zero, so up is used instead of a direction with no length.
        if (normal == Vector3.zero) normal = Vector3.up;
        // The body is moved before reporting, so the collision is reported where the part now is,
        // and the rest of the ragdoll is carried along.
        MoveBody(part, point);
        // Relative velocity is the speed along the normal, and the impulse is that velocity times
        // the part's mass, which is 1 when the part has no Rigidbody.
        EngineHost.ReportCollision(part.collider, other.collider, normal * speed, normal * (speed * mass), point, normal);
        Joint joint = part.GetComponent<Joint>();
        // The impulse spread over one physics step gives a force: speed 10 on a part of mass 1 is
        // 10 × 1 / 0.02 = 500.
        float force = speed * mass / physicsStep;
        // Only a part with a joint can break, and only above its breakForce; a force exactly equal
        // to it leaves the joint intact. The pelvis is built without a joint, so hits on it break
        // nothing here.
        if (joint != null && force > joint.breakForce) EngineHost.BreakJoint(joint, force);
        return true;
    }

    /// <summary>trigger OBSTACLE PART: PART enters OBSTACLE's trigger.</summary>
    internal static bool Trigger(string[] args)
    {
        GameObject obstacle = Commands.Find(args[0]), part = Commands.Find(args[1]);
        if (obstacle == null || part == null || obstacle.collider == null || part.collider == null)
        {
            Console.WriteLine("trigger: no such obstacle or part");
            return true;
        }
        // The part is placed at the centre of the obstacle's collider bounds, so it is inside the
        // trigger when the entry is reported.
        MoveBody(part, obstacle.collider.bounds.center);
        EngineHost.ReportTrigger(obstacle.collider, part.collider);
        return true;
    }

    /// <summary>The body has flown there: the whole ragdoll moves so that the part is at <paramref name="to"/>.</summary>
    private static void MoveBody(GameObject part, Vector3 to)
    {
        // The part's topmost ancestor is the ragdoll root, so shifting the root by the part's
        // offset moves every part together and keeps the pose: a part at (1, 2, 0) sent to (3, 2,
        // 0) moves the root by (2, 0, 0).
        Transform root = part.transform.root;
        root.position += to - part.transform.position;
    }

    private static void Build()
    {
        RenderSettings.skybox = new Material("Skybox");
        RenderSettings.skybox.SetColor("_Tint", new Color(0.5f, 0.5f, 0.5f));
        // The 200 × 1 × 200 ground is centred half a unit down, so its top surface is at y = 0; it
        // goes on the decal layer, and the wall goes on the wall layer that the camera collides
        // with.
        Block("Ground", null, 0f, -0.5f, 0f, new Vector3(200f, 1f, 200f)).layer = decalLayer;
        Block("Wall", null, -2.64f, 1.56f, -1.19f, new Vector3(0.2f, 3f, 3f)).layer = wallLayer;
        Zombie();
        // GameCamera returns its InitialForce so that the PlayingState built next can hold it.
        InitialForce launch = GameCamera();
        Hud hud = Hud();
        PlayingState state = new GameObject("PlayingState").AddComponent<PlayingState>();
        state.initialForceScript = launch;
        state.hudGameObject = hud.gameObject;
        // Prefabs are passed to EngineHost.Asset as builder delegates instead of being placed in
        // the scene.
        state.bloodDecalPrefab = EngineHost.Asset(() => Kit.Shade("BloodDecal", null, 0f, 0f, 0f, Color.red));
        state.dustParticle = EngineHost.Asset(() => Kit.Particles("Dust", null, 0f, 0f, 0f, 0.3f).gameObject);
        state.bloodParticle = EngineHost.Asset(() => Kit.Particles("Blood", null, 0f, 0f, 0f, 0.3f).gameObject);
        state.minDustForce = 2f;
        state.minBloodForce = 8f;
        // Each sound set has two clips, named like "Smooth Hit 1" and "Smooth Hit 2".
        state.smoothHitSound = Kit.Clips("Smooth Hit", 2, 0.3f);
        state.hardHitSound = Kit.Clips("Hard Hit", 2, 0.4f);
        state.breakHitSound = Kit.Clips("Break Hit", 2, 0.5f);
        state.zombieGruntSound = Kit.Clips("Grunt", 2, 1f);
        state.launchHitSound = Kit.Clip("Launch", 1f);
        state.headHitSound = Kit.Clip("Head Hit", 0.4f);
        state.bloodFountainSound = Kit.Clip("Blood Fountain", 1f);
        state.limbChopSound = Kit.Clip("Limb Chop", 0.5f);
        state.onFireSound = Kit.Clip("On Fire", 0.3f);
        state.minTimeZombieGrunt = 3f;
        state.maxTimeZombieGrunt = 6f;
        Obstacles();
    }

    private static GameObject Block(string name, Transform parent, float x, float y, float z, Vector3 size)
    {
        GameObject go = Kit.Obj(name, parent, x, y, z);
        Kit.Box(go, size);
        return go;
    }

    /// <summary>The ragdoll: pelvis, torso, neck (the head), arms and legs, each joined to its parent's body.</summary>
    private static void Zombie()
    {
        GameObject zombie = Kit.Obj("zombie", null, 0f, 0f, 0f);
        zombie.AddComponent<Animation>().clip = "idle";
        RagdollController ragdoll = zombie.AddComponent<RagdollController>();
        ragdoll.breakJointForce = 15f;
        ragdoll.ripJointForce = 1500f;
        ragdoll.ripJointTorque = 1500f;
        ragdoll.unbreakable = new List<GameObject>();
        ragdoll.defaultMaterial = new PhysicMaterial("Zombie");
        ragdoll.noLimbMaterial = new PhysicMaterial("No Limb");
        // Positions are local to the parent part: the pelvis sits at y 0.8, the torso at 1.3 and
        // the head at 1.8, while each leg's centre is at 0.35, so with half a height of 0.3 the
        // feet are 0.05 above the ground's top. The pelvis is built unjoined and carries the
        // others.
        Transform pelvis = Part("pelvis", "Pelvis", zombie.transform, false, 0f, 0.8f, new Vector3(0.4f, 0.3f, 0.3f));
        Transform torso = Part("torso", "Torso", pelvis, true, 0f, 0.5f, new Vector3(0.5f, 0.6f, 0.3f));
        Part("neck", "Head", torso, true, 0f, 0.5f, new Vector3(0.3f, 0.3f, 0.3f));
        Part("leftArm", "Arm", torso, true, -0.45f, 0.15f, new Vector3(0.4f, 0.15f, 0.15f));
        Transform rightArm = Part("rightArm", "Arm", torso, true, 0.45f, 0.15f, new Vector3(0.4f, 0.15f, 0.15f));
        // The suitcase hangs from the right arm, so it is joined to that arm's body.
        Part("suitcase", "Suitcase", rightArm, true, 0.2f, -0.2f, new Vector3(0.3f, 0.25f, 0.1f));
        Part("leftLeg", "Leg", pelvis, true, -0.15f, -0.45f, new Vector3(0.15f, 0.6f, 0.15f));
        Part("rightLeg", "Leg", pelvis, true, 0.15f, -0.45f, new Vector3(0.15f, 0.6f, 0.15f));
        Kit.Particles("FireParticleContainer", pelvis, 0f, 0f, 0f, 1f);
        Kit.Particles("FireParticleContainer", torso, 0f, 0f, 0f, 1f);
    }

    /// <summary>A body part; a joined one has a joint to its parent and a blood fountain on each side of it.</summary>
    private static Transform Part(string name, string tag, Transform parent, bool joined, float x, float y, Vector3 size)
    {
        // Block parents the part, so x and y are relative to the parent part; every part lies at
        // local z 0.
        GameObject go = Block(name, parent, x, y, 0f, size);
        go.tag = tag;
        go.layer = zombieLayer;
        go.AddComponent<Rigidbody>();
        if (joined)
        {
            // The joint links to the parent's Rigidbody; every parent here is built before its
            // children, so that body already exists.
            go.AddComponent<CharacterJoint>().connectedBody = parent.GetComponent<Rigidbody>();
            // One LimbChop emitter sits at the part's origin and one sits under the parent at the
            // part's offset, which is the same spot, giving one on each side of the joint.
            Kit.Particles("LimbChop", go.transform, 0f, 0f, 0f, 1f);
            Kit.Particles("LimbChop", parent, x, y, 0f, 1f);
        }
        return go.transform;
    }

    /// <summary>The camera that follows the pelvis; the swipe's force is turned by it.</summary>
    private static InitialForce GameCamera()
    {
        // Orthographic size 0 makes this a perspective camera.
        Camera cam = Kit.Cam("Main Camera", "MainCamera", 0f, new Vector3(-4.4f, 2f, -2f));
        GameObject go = cam.gameObject;
        CameraZombie follow = go.AddComponent<CameraZombie>();
        follow.minDistance = -10f;
        follow.maxDistance = -2f;
        follow.cameraTopLimit = 80f;
        follow.cameraBottomLimit = -10f;
        // The mask 1 << 10 selects the wall layer alone.
        follow.collideWithLayer = 1 << wallLayer;
        follow.bloodSplat = EngineHost.Asset(() => Kit.Shade("BloodSplat", null, 0f, 0f, 0f, Color.red));
        InitialForce launch = go.AddComponent<InitialForce>();
        launch.maxSeconds = 0.3f;
        launch.axisYMultiplier = 1f;
        launch.maxForce = 1000f;
        launch.camera = cam;
        launch.angLimit = 60f;
        launch.floorAngleLimit = 10f;
        launch.particleLaunchEffect = EngineHost.Asset(() => Kit.Particles("LaunchEffect", null, 0f, 0f, 0f, 0.5f).gameObject);
        go.AddComponent<MobileBloom>();
        go.AddComponent<ColoredNoise>();
        go.AddComponent<QualityManager>();
        return launch;
    }

    /// <summary>The HUD, far from the level under its own camera: score, combo, buttons, pause menu, results, thunder.</summary>
    private static Hud Hud()
    {
        // It sits at x = 1000, well apart from the level's ground, which ends at x = 100.
        Camera cam = Kit.Cam("Hud Camera", "Untagged", 111f, new Vector3(1000f, 0f, -10f));
        // The HUD root sits 10 units in front of its camera; its children with negative z (help
        // screen spawn -5, pause menu -3, results -4, thunder flash -6) lie nearer the camera than
        // the score and buttons at 0.
        Transform h = Kit.Obj("Hud", cam.transform, 0f, 0f, 10f).transform;
        Hud hud = h.gameObject.AddComponent<Hud>();
        hud.scoreSound = Kit.Clip("Score", 0.5f);
        hud.m_hudIconPrefab = EngineHost.Asset(delegate
        {
            GameObject icon = new GameObject("HudIcon");
            // Every texture name enters the atlas through the icon's one exSprite; the last name
            // applied is the one showing.
            foreach (string texture in Enum.GetNames(typeof(Hud.TEXTURE_NAMES))) Kit.SpriteOn(icon, texture);
            Kit.Font("Points", icon.transform, 12f, 0f, 0f, "0");
            return icon;
        });
        hud.m_helpScreen = EngineHost.Asset(delegate
        {
            GameObject help = Kit.Shade("HelpScreen", null, 0f, 0f, 0f, Color.white);
            Kit.Button("AcceptBuyButton", help.transform, 0f, 60f, -1f, 50f, 14f);
            return help;
        });
        hud.m_helpScreenSpawnPosition = Kit.Obj("HelpScreenSpawn", h, 0f, 0f, -5f).transform;
        hud.m_hudScoreObject = Kit.Font("HudScore", h, -20f, 95f, 0f, "0").gameObject;
        hud.m_comboMultiplier = Kit.Font("ComboMultiplier", h, 55f, 75f, 0f, "x1");
        hud.m_hudMenuButtonObject = Kit.Button("HudMenuButton", h, 55f, 95f, 0f, 20f, 14f).gameObject;
        hud.m_hudRetyButtonObject = Kit.Button("HudRetryButton", h, -55f, 95f, 0f, 20f, 14f).gameObject;
        // The tap button is a bare collider box with an AnimatedSpriteButton, not a Kit.Button, so
        // it gets no sprites or click sound here.
        GameObject tap = Block("TapObstacleButton", h, 0f, -260f, 0f, new Vector3(60f, 30f, 1f));
        AnimatedSpriteButton tapButton = tap.AddComponent<AnimatedSpriteButton>();
        tapButton.buttonNormalName = "Tap Idle";
        tapButton.buttonClickName = "Tap Pressed";
        hud.m_hudTapObstacleButtonObject = tap;
        GameObject pause = Kit.Obj("PauseMenu", h, 0f, 0f, -3f);
        Kit.Button("PauseMenuReturnButton", pause.transform, 0f, 30f, 0f, 50f, 14f);
        Kit.Button("PauseMenuQuitButton", pause.transform, 0f, 0f, 0f, 50f, 14f);
        Kit.Toggle("PauseMenuSoundButton", pause.transform, -30f, -30f, 0f, "SoundFXOn", "SoundFXOff");
        Kit.Toggle("PauseMenuMusicButton", pause.transform, 30f, -30f, 0f, "MusicOn", "MusicOff");
        hud.m_pauseMenuObject = pause;
        hud.m_finalScoresMenuObject = FinalScores(h, hud);
        hud.m_Thunder = Thunder(h);
        return hud;
    }

    private static iTweenEvent Tween(GameObject go, string name, iTweenEvent.TweenType type, params object[] values)
    {
        // values holds alternating keys and values, for example "scale", Vector3.one, "time",
        // 0.4f.
        iTweenEvent tween = go.AddComponent<iTweenEvent>();
        tween.tweenName = name;
        tween.type = type;
        tween.values = values;
        return tween;
    }

    private static GameObject FinalScores(Transform h, Hud hud)
    {
        GameObject results = Kit.Obj("FinalScores", h, 0f, 0f, -4f);
        FinalScores final = results.AddComponent<FinalScores>();
        final.hud = hud;
        final.popup = Kit.Obj("Popup", results.transform, 0f, 20f, 0f);
        // The popup starts at half size; its "In1" tween scales it to full size over 0.4.
        final.popup.transform.localScale = Vector3.one * 0.5f;
        Tween(final.popup, "In1", iTweenEvent.TweenType.ScaleTo, "scale", Vector3.one, "time", 0.4f);
        final.finalScoresValue = Kit.Font("FinalScoresValue", final.popup.transform, 0f, 0f, 0f, "0");
        final.newRecord = Kit.Obj("NewRecord", results.transform, 0f, -20f, 0f);
        // The record badge starts at zero scale and stays hidden until its "In" tween grows it.
        final.newRecord.transform.localScale = Vector3.zero;
        Tween(final.newRecord, "In", iTweenEvent.TweenType.ScaleTo, "scale", Vector3.one, "time", 0.3f);
        final.newRecordText = Kit.Font("NewRecordText", results.transform, 0f, 50f, 0f, "0");
        final.bloodSplashs = new GameObject[] { Kit.Shade("BloodSplash", results.transform, -40f, 0f, 0f, Color.red), Kit.Shade("BloodSplash", results.transform, 40f, 0f, 0f, Color.red) };
        final.bloodEmitters = new ParticleController[] { Kit.Particles("RecordBlood", final.newRecord.transform, 0f, 0f, 0f, 1f) };
        final.retryButton = Kit.Button("ResultsRetryButton", results.transform, -30f, -60f, 0f, 40f, 14f);
        final.exitButton = Kit.Button("ResultsMenuButton", results.transform, 30f, -60f, 0f, 40f, 14f);
        final.finalScoresLaunch = Kit.Clip("Results", 1f);
        final.bestRecordAppearSound = Kit.Clip("Record", 1f);
        final.bestRecordScreamSound = Kit.Clip("Scream", 1f);
        final.splashSound = Kit.Clip("Splash", 0.3f);
        return results;
    }

    private static Thunder Thunder(Transform h)
    {
        Thunder thunder = Kit.Obj("Thunder", h, 0f, 0f, 0f).AddComponent<Thunder>();
        thunder.beams = new GameObject[2];
        for (int b = 0; b < 2; b++)
        {
            // The two beams sit at x -30 and 30, each with three bolts stepping 15 down: 0, -15
            // and -30.
            thunder.beams[b] = Kit.Obj("Beam" + (b + 1), thunder.transform, b == 0 ? -30f : 30f, 60f, 0f);
            for (int i = 0; i < 3; i++) Kit.Obj("Bolt", thunder.beams[b].transform, 0f, -15f * i, 0f);
            thunder.beams[b].SetActiveRecursively(false);
        }
        // The flash starts fully transparent, with its renderer switched off.
        thunder.hudThunder = Kit.Shade("HudThunder", h, 0f, 0f, -6f, new Color(1f, 1f, 1f, 0f));
        thunder.hudThunder.renderer.enabled = false;
        thunder.thunderClips = Kit.Clips("Thunder", 2, 1.5f);
        return thunder;
    }

    private static T Obstacle<T>(string name, float x, float y, int scoreExtra, int scoreMultiplier) where T : Obstacle
    {
        // Every obstacle is a 2-unit cube at the scene root that carries its scoring values.
        T obstacle = Block(name, null, x, y, 0f, new Vector3(2f, 2f, 2f)).AddComponent<T>();
        obstacle.scoreExtra = scoreExtra;
        obstacle.scoreMultiplier = scoreMultiplier;
        return obstacle;
    }

    /// <summary>One of each obstacle, along the way ahead of the zombie.</summary>
    private static void Obstacles()
    {
        // Obstacles stand 5 units apart along x, from 10 to 40, ahead of the zombie at the origin;
        // only the spikes also get a Rigidbody.
        SpikesObstacle spikes = Obstacle<SpikesObstacle>("SpikesObstacle", 10f, 1f, 100, 2);
        spikes.gameObject.AddComponent<Rigidbody>();
        spikes.spikeSpitSound = Kit.Clip("Spike", 0.5f);

        SpringObstacle spring = Obstacle<SpringObstacle>("SpringObstacle", 15f, 1f, 0, 1);
        spring.bounceForce = 15f;
        spring.bounceSound = Kit.Clip("Bounce", 0.5f);

        ExplosiveObstacle barrel = Obstacle<ExplosiveObstacle>("ExplosiveObstacle", 20f, 1f, 500, 1);
        barrel.prefabExplosion = EngineHost.Asset(() => Kit.Shade("Explosion", null, 0f, 0f, 0f, Color.white));
        barrel.explosionSound = Kit.Clip("Explosion", 1.5f);
        barrel.explosionForce = 500f;

        BreakableObstacle glass = Obstacle<BreakableObstacle>("BreakableObstacle", 25f, 1f, 200, 1);
        glass.prefabCristals = EngineHost.Asset(delegate
        {
            GameObject cristals = new GameObject("Cristals");
            cristals.AddComponent<ParticleAnimator>();
            return cristals;
        });
        glass.breakSound = Kit.Clip("Glass", 0.8f);
        glass.additionalForce = 50f;

        BladesObstacle blades = Obstacle<BladesObstacle>("BladesObstacle", 30f, 1f, 150, 2);
        // The blade and roller children sit half a unit to either side of the obstacle's centre.
        blades.blades = new GameObject[] { Kit.Obj("Blade", blades.transform, -0.5f, 0f, 0f), Kit.Obj("Blade", blades.transform, 0.5f, 0f, 0f) };
        blades.baseObstacle = Kit.Obj("BladesBase", blades.transform, 0f, 0f, 0f);
        blades.sparkParticles = Kit.Particles("Sparks", blades.transform, 0f, 0f, 0f, 0.3f);
        blades.meatCutSound = Kit.Clip("Meat Cut", 0.6f);

        CrusherObstacle crusher = Obstacle<CrusherObstacle>("CrusherObstacle", 35f, 1f, 100, 3);
        crusher.blades = new GameObject[] { Kit.Obj("Roller", crusher.transform, -0.5f, 0f, 0f), Kit.Obj("Roller", crusher.transform, 0.5f, 0f, 0f) };
        crusher.baseObstacle = Kit.Obj("CrusherBase", crusher.transform, 0f, 0f, 0f);
        crusher.BloodSplat = EngineHost.Asset(() => Kit.Particles("CrusherBlood", null, 0f, 0f, 0f, 0.3f).gameObject);
        crusher.MachineSpark = EngineHost.Asset(() => Kit.Particles("MachineSpark", null, 0f, 0f, 0f, 0.3f).gameObject);
        crusher.meatCrushSound = Kit.Clip("Meat Crush", 0.6f);

        Obstacle<NormalObstacle>("NormalObstacle", 40f, 1f, 50, 1);
    }
}
