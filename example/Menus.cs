// The menu scenes, built in code with the objects, names, components and values the menu scripts
// look up: MainMenu, MenuLevelSelect, empty, CoreTest and CoreTest2, and the prefabs they load.
using UnityEngine;

/// <summary>
/// Builds the menu scenes in code and registers them with EngineHost by name, together with the
/// scene transition as a resource at a fixed path. Register also builds the GameManager prefab once
/// and keeps it in a static field that MainMenuScene hands to the main menu, so Register has to run
/// before that scene is built. Each scene builder makes its camera and objects through Kit and
/// stores them in the fields of its menu component. The level select builds one card per level id,
/// each naming its level scene in the same "LevelNN" form that Level registers.
/// </summary>
internal static class Menus
{
    /// <summary>
    /// Null until Register runs; every main menu built afterwards gets this same prefab.
    /// </summary>
    private static GameObject gameManagerPrefab;

    internal static void Register()
    {
        EngineHost.RegisterScene("MainMenu", MainMenuScene);
        EngineHost.RegisterScene("MenuLevelSelect", LevelSelectScene);
        // Registering a builder that does nothing lets "empty" load as a scene with no objects.
        EngineHost.RegisterScene("empty", delegate { });
        EngineHost.RegisterScene("CoreTest", delegate { CoreTestScene(false); });
        // Both test scenes share one builder; the flag picks the second variant.
        EngineHost.RegisterScene("CoreTest2", delegate { CoreTestScene(true); });
        EngineHost.RegisterResource("Transitions/DefaultTransition", EngineHost.Asset<GameObject>(Transition));
        gameManagerPrefab = EngineHost.Asset(delegate
        {
            GameObject go = new GameObject("GameManager");
            go.AddComponent<GameManager>();
            return go;
        });
    }

    private static void MainMenuScene()
    {
        Kit.Cam("Main Camera", "MainCamera", 5f, new Vector3(0f, 0f, -10f)).gameObject.AddComponent<CameraFixer>();
        MainMenu menu = new GameObject("Main Node").AddComponent<MainMenu>();
        menu.playList = Kit.PlayList();
        menu.gameManagerPrefab = gameManagerPrefab;
        // The buy popup sits at z -5, nearer the camera at z -10 than the buttons at z 0.
        menu.popUpBuyGameObject = PopUpBuy(null, 0f, 0f, -5f);
        menu.splash = Kit.Shade("Splash", null, 0f, 0f, -8f, Color.white);
        menu.tomb = Kit.Obj("Tomb", null, 0f, 70f, 0f);
        Flickering eye = Kit.Obj("Eye", menu.tomb.transform, 0f, 0f, -1f).AddComponent<Flickering>();
        eye.parpado = Kit.Obj("Eyelid", eye.transform, 0f, 0f, 0f);
        menu.playButton = Kit.Button("1 - Play Button", null, 0f, 30f, 0f, 60f, 16f);
        menu.rankingButton = Kit.Button("2 - Ranking Button", null, 0f, 5f, 0f, 60f, 16f);
        menu.rankingValue = Kit.Font("RankingValue", null, 0f, -10f, 0f, "none");
        menu.buyButton = Kit.Button("Buy Button", null, 0f, -35f, 0f, 60f, 16f);
        menu.musicButton = Kit.Toggle("Music Button", null, -40f, -80f, 0f, "MusicOn", "MusicOff");
        menu.soundButton = Kit.Toggle("Sound Button", null, 40f, -80f, 0f, "SoundFXOn", "SoundFXOff");
    }

    private static GameObject PopUpBuy(Transform parent, float x, float y, float z)
    {
        GameObject popUp = Kit.Obj("PopUpBuy", parent, x, y, z);
        Kit.Button("AcceptBuyButton", popUp.transform, -15f, 0f, 0f, 24f, 12f);
        Kit.Button("CancelBuyButton", popUp.transform, 15f, 0f, 0f, 24f, 12f);
        popUp.AddComponent<PopUpBuy>();
        return popUp;
    }

    /// <summary>Twelve cards 75 units apart; the buttons ride on the camera, which the menu moves.</summary>
    private static void LevelSelectScene()
    {
        Camera cam = Kit.Cam("Main Camera", "MainCamera", 40f, new Vector3(0f, 0f, -50f));
        MenuLevelSelect menu = cam.gameObject.AddComponent<MenuLevelSelect>();
        // The buttons are children of the camera, so their positions are relative to it and they
        // keep their place in view wherever the camera goes.
        Transform ui = cam.transform;
        menu.menuCamera = cam;
        menu.playList = Kit.PlayList();
        menu.buttonClickSound = Kit.Clip("Card", 0.3f);
        menu.backgroundGameObject = Kit.Obj("Background", null, 0f, 0f, 30f);
        menu.backGameObject = Kit.Button("Back Button", ui, -18f, 32f, 10f, 16f, 8f).gameObject;
        menu.buyGameObject = Kit.Button("Buy Button", ui, 18f, 32f, 10f, 16f, 8f).gameObject;
        menu.musicGameObject = Kit.Toggle("Music Button", ui, -18f, -34f, 10f, "MusicOn", "MusicOff").gameObject;
        menu.soundGameObject = Kit.Toggle("Sound Button", ui, 18f, -34f, 10f, "SoundFXOn", "SoundFXOff").gameObject;
        // Local z 5 puts the popup nearer the camera than the buttons at z 10.
        menu.popUpBuyGameObject = PopUpBuy(ui, 0f, 0f, 5f);
        menu.levelCardList = new MenuLevelSelect.LevelCardData[(int)Blackboard.eLevelId.eLevelCount];
        for (int i = 0; i < menu.levelCardList.Length; i++)
        {
            string number = (i + 1).ToString("00");
            // Cards are 75 units apart along x: i = 2 gives "LevelCard03" at x 150, loading
            // "Level03".
            Transform card = Kit.Obj("LevelCard" + number, null, 75f * i, 0f, 0f).transform;
            // Every card has children with the same names; they are told apart only by the card
            // they hang under.
            Kit.Button("CardBackgroundTop", card, 0f, 0f, 0f, 40f, 30f);
            Kit.Button("LockedButton", card, -10f, -20f, -1f, 16f, 8f);
            Kit.Button("RankingButton", card, 10f, -20f, -1f, 16f, 8f);
            Kit.Font("ScoreText", card, 0f, -10f, -1f, "0");
            Kit.Font("PositionTitleText", card, -10f, -14f, -1f, "Rank");
            Kit.Font("PositionText", card, 10f, -14f, -1f, "-");
            Kit.Font("LockedDays", card, -10f, 10f, -1f, "Days");
            Kit.Font("LockedDaysText", card, 10f, 10f, -1f, "0");
            menu.levelCardList[i] = new MenuLevelSelect.LevelCardData();
            menu.levelCardList[i].levelCardObject = card.gameObject;
            menu.levelCardList[i].levelScene = "Level" + number;
        }
    }

    private static void CoreTestScene(bool second)
    {
        Kit.Cam("Main Camera", "MainCamera", 102f, new Vector3(0f, 0f, -10f));
        SpriteButton button = Kit.Button("Button", null, 0f, -40f, 0f, 60f, 16f);
        GameObject label = Kit.Font("Label", null, 0f, 40f, 0f, string.Empty).gameObject;
        // The second variant gives the label a FixedSpriteFont with a 100 × 40 drawable zone and a
        // LocalizableFixedText key; the first gives it a LocalizableText key. The label starts
        // empty in both.
        if (second)
        {
            label.AddComponent<FixedSpriteFont>().drawableZone = new Vector2(100f, 40f);
            label.AddComponent<LocalizableFixedText>().keyText = "CORE_TEST2_TITLE";
        }
        else label.AddComponent<LocalizableText>().keyText = "CORE_TEST_TITLE";
        // Both variants wire the same button into their test component.
        GameObject core = new GameObject(second ? "TestCore2" : "TestCore");
        if (second) core.AddComponent<TestCore2>().button = button;
        else core.AddComponent<TestCore>().button = button;
    }

    /// <summary>The loading screen: a fade and a zombie that fade in and out, and a loading text.</summary>
    private static GameObject Transition()
    {
        GameObject root = new GameObject("DefaultTransition");
        DefaultSceneTransition transition = root.AddComponent<DefaultSceneTransition>();
        // The fade and the zombie start fully transparent (alpha 0), and both are listed in
        // transitionObjects.
        GameObject fade = Kit.Shade("Fade", root.transform, 0f, 0f, 0f, new Color(0f, 0f, 0f, 0f));
        transition.zombie = Kit.Shade("Zombie", root.transform, 0f, 0f, -1f, new Color(1f, 1f, 1f, 0f));
        transition.transitionObjects = new GameObject[] { fade, transition.zombie };
        transition.loadingText = Kit.Font("LoadingText", root.transform, 0f, -30f, -1f, "Loading...");
        transition.androidPosition = Kit.Obj("AndroidPosition", root.transform, 0f, 10f, 0f).transform;
        return root;
    }
}
