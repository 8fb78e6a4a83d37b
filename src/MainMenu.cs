/*
 * Drives the main menu. On Awake it matches the music and sound toggles to the saved settings,
 * creates the game manager on first entry (leaving the splash up) or else hides the splash and
 * refreshes scores, and hides ranking and ad objects found by name. OnEnable adds every button
 * handler and the scores-updated callback, and OnDisable removes each of them. Each frame Update
 * fades out the splash after its hold time and then shakes the tomb at random intervals. A
 * purchase reaches the menu through Unlock, which removes the buy button for good.
 */
using UnityEngine;

/// <summary>
/// Class that controls the Main Menu
/// </summary>
public class MainMenu : Scene
{
	// Public vars
    public GameObject popUpBuyGameObject;

    public GameObject gameManagerPrefab;

    public GameObject splash;
    
    // Buttons
    public SpriteButton playButton;
    public SpriteButton rankingButton;
    public SpriteButton buyButton;
    public ToggleButton musicButton;
    public ToggleButton soundButton;
	
	public GameObject tomb;

	public exSpriteFont rankingValue;

    /// <summary>
    /// The splash stays fully visible for splashDuration seconds. After that its alpha falls by
    /// deltaTime / splashFadeDuration each frame, so a fade from alpha 1 takes half a second.
    /// </summary>
    private const float splashFadeDuration = 0.5f;
    private const float splashDuration = 2.0f;
    private float splashTimer = splashDuration;
	private float actualTime = 0;

	private void Awake()
	{
		base.Awake();

		InputManager.Instance.ignoreInput = false;
        InputManager.Instance.inputCamera = Camera.mainCamera;

        if (!Blackboard.gameState.MusicOn)
		{
			musicButton.setState("MusicOff");
		}
		
		if (!Blackboard.gameState.SoundOn)
		{
			soundButton.setState("SoundFXOff");
		}
        
        popUpBuyGameObject.SetActiveRecursively(false);

        // With no manager yet, one is created from the prefab and the splash stays up. On a return
        // to the menu the splash is hidden at once and scores are requested again.
        if (GameManager.GetInstance() == null)
        {
            GameObject v_gameManager = (GameObject)GameObject.Instantiate(gameManagerPrefab);
            v_gameManager.name = "GameManager";
        }
        else
        {
            splash.active = false;
            GameManager.GetInstance().RefreshScores();
        }

        // Deshabilitamos el ranking
        GameObject v_rankingButton = GameObject.Find("2 - Ranking Button");
        if (v_rankingButton != null) { v_rankingButton.active = false; }

        // Ajustamos el ranking a RIP
        GameObject v_rip = GameObject.Find("RankingValue");
        if (v_rip != null) { v_rip.GetComponent<exSpriteFont>().text = "R.I.P"; v_rip.GetComponent<exSpriteFont>().scale *= 1.8f; }

        // Ocultamos el Grave Text y el Ranking Text
        GameObject v_ranking = GameObject.Find("Grave Text");
        if (v_ranking != null) { v_ranking.active = false; }

        v_ranking = GameObject.Find("Ranking Text");
        if (v_ranking != null) { v_ranking.active = false; }

        GameObject parent = GameObject.Find("RemoveAddsAnimatedParent");

        if (parent != null)
        {
            parent.SetActiveRecursively(false);

            parent.active = false;
        }

	}
	
	private void Start()
	{
        GameManager.GetInstance().CurrentStateId = GameManager.eStateId.eMainMenu;

        // A saved purchase removes the buy button as soon as the menu starts.
        if (Blackboard.gameState.HasPurchasedGame)
        {
            Unlock();
        }
	}

    /// <summary>
    /// Called when script is enabled
    /// </summary>
    private void OnEnable()
    {
        if (playButton != null)
        {
            playButton.onTouch += this.playButtonTouch;
        }

        if (rankingButton != null)
        {
            rankingButton.onTouch += this.rankingButtonTouch;
        }

        if (buyButton != null)
        {
            buyButton.onTouch += this.buyButtonTouch;
        }

        if (musicButton != null)
        {
            musicButton.onTouch += this.musicButtonTouch;
        }

        if (soundButton != null)
        {
            soundButton.onTouch += this.soundButtonTouch;
        }

        GameManager.GetInstance().onScoresUpdated += onScoresUpdated;
    }

    /// <summary>
    /// Called when script is disabled
    /// </summary>
    private void OnDisable()
    {
        if (playButton != null)
        {
            playButton.onTouch -= this.playButtonTouch;
        }

        if (rankingButton != null)
        {
            rankingButton.onTouch -= this.rankingButtonTouch;
        }

        if (buyButton != null)
        {
            buyButton.onTouch -= this.buyButtonTouch;
        }

        if (musicButton != null)
        {
            musicButton.onTouch -= this.musicButtonTouch;
        }

        if (soundButton != null)
        {
            soundButton.onTouch -= this.soundButtonTouch;
        }

        GameManager.GetInstance().onScoresUpdated -= onScoresUpdated;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.N))
        {
            MusicManager.Instance.playMusic(playList[1], true, 1.0f);
        }

        // Manage splash
        if (splash.active)
        {
            splashTimer -= Time.deltaTime;
            // Clamping to exactly zero lets the equality test below fire, so the fade only starts
            // once the hold time has run out.
            splashTimer = splashTimer < 0.0f ? 0.0f : splashTimer;

            if (splashTimer == 0.0f)
            {
                Material m = splash.GetComponent<MeshRenderer>().material;
                Color col = m.GetColor("_Color");
                float alpha = col.a;

                // Example: at 60 frames per second alpha drops by about 0.033 per frame. It
                // reaches zero after about 30 frames, and then the splash is deactivated.
                alpha -= (Time.deltaTime / splashFadeDuration);
                alpha = alpha < 0.0f ? 0.0f : alpha;

                if (alpha == 0.0f)
                {
                    splash.active = false;
                }

                col.a = alpha;
                m.SetColor("_Color", col);
            }
        }
        else
        {
			actualTime += Time.deltaTime;

			// The threshold is drawn again every frame, so the wait between shakes lies between
			// 1.5 and 4 seconds. The timer restarts from zero after each shake.
			if (actualTime > Random.Range(1.5f, 4))
			{
				actualTime = 0;
				iTween.ShakePosition(tomb, new Vector3(Random.Range(0.5f,0.7f), 0,0), Random.Range (0.4f, 0.6f));		
			}
        }
    }

    /// <summary>
    /// The handler is removed before the field is cleared, because OnDisable skips a null button
    /// and could no longer detach it.
    /// </summary>
    public void Unlock()
    {
        if (buyButton != null)
        {
            buyButton.onTouch -= this.buyButtonTouch;
            buyButton.gameObject.SetActiveRecursively(false);
            buyButton = null;
        }
    }

    public void playButtonTouch(DeviceInput input)
	{
        // Touches do nothing while the purchase pop-up is shown.
        if (!popUpBuyGameObject.active)
        {
            LoadingScene.loadScene("MenuLevelSelect");
        }
	}

    public void rankingButtonTouch(DeviceInput input)
    {
        if(!popUpBuyGameObject.active)
        {
            GameManager.GetInstance().ShowLeaderboard();
        }
    }

    /// <summary>
    /// Método invocado por el botón de comprar
    /// </summary>
    /// <param name="input"></param>
    public void buyButtonTouch(DeviceInput input)
    {
        FlurryBinding.logEvent("ClickedBuyButton", false);

        popUpBuyGameObject.SetActiveRecursively(true);
    }
	
	public void musicButtonTouch(DeviceInput input)
	{
        // The toggle's state is read when the handler runs and applied as it stands. MusicOff
        // mutes, MusicOn restores full volume, and any other state only saves.
        string state = musicButton.getCurrentState();
		
		if (state == "MusicOff")
		{
			MusicManager.Instance.setVolume(0.0f);	
			Blackboard.gameState.MusicOn = false;
			musicButton.setState("MusicOff");
		}
        else if (state == "MusicOn")
		{
			MusicManager.Instance.setVolume(1.0f);
			Blackboard.gameState.MusicOn = true;
			musicButton.setState("MusicOn");
		}

        Blackboard.SaveGame();
	}
	
	public void soundButtonTouch(DeviceInput input)
	{
        string state = soundButton.getCurrentState();
		
		if (state == "SoundFXOff")
		{
			SoundManager.Instance.setVolume(0.0f);
			Blackboard.gameState.SoundOn = false;
		}
		else if ( state == "SoundFXOn")
		{
			SoundManager.Instance.setVolume(1.0f);
			Blackboard.gameState.SoundOn = true;
		}

        Blackboard.SaveGame();
	}

    public void onScoresUpdated()
    {
        if (rankingValue != null)
        {
            // Rank of the Total leaderboard, kept in the slot after the twelve levels
            int v_levelId = (int)Blackboard.eLevelId.eLevelCount;

            int v_rank = Blackboard.gameState.LevelDataList[v_levelId].rank;

            // A rank of zero is shown as none.
            rankingValue.text = (v_rank == 0) ? "none" : v_rank.ToString();
        }
    }
}
