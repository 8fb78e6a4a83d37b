using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Class that controls the level selection screen
/// </summary>
public class MenuLevelSelect : Scene
{
    // Positions the card in the right place
    [System.Serializable]
    public class LevelCardData
    {
        public GameObject levelCardObject;
        public string levelScene;
    }

    public LevelCardData[] levelCardList;
    public Camera menuCamera;
    public GameObject backgroundGameObject;

    public GameObject backGameObject;
    public GameObject buyGameObject;
    public GameObject musicGameObject;
    public GameObject soundGameObject;

    public GameObject popUpBuyGameObject;
    public AudioClip buttonClickSound;

    // Minimum distance a touch must move from initial position to be considered a movement
    float m_touchThreshold = 15.0f;

    // Conversion factor from displacement to touch to displacement in world
    float m_displacementConversionFactor = -0.35f;

    // Distance between level cards in world scale
    float m_distanceBetweenCards = 75.0f;

    // Distance from camera to level "plate"
    float m_cameraZPosition = -50.0f;

    // Speed in which the camera moves towards the position of the selected level card
    int m_cameraDisplacementVelocity = 10;

    /// <summary>
    /// Offset added to a card's position to place the camera; its z is always overwritten by
    /// m_cameraZPosition, so only x and y take effect.
    /// </summary>
    Vector3 m_cameraOffset = new Vector3(0.0f, 0.0f, -20.0f);

    // Buttons logic classes
	private SpriteButton backButton;
	private SpriteButton buyButton;
    private ToggleButton musicButton;
    private ToggleButton soundButton;

    // Decides if the player has toutched the scree
    private bool m_wasTouched;
    private bool m_isAnimating;

    // Info about touch interaction
    private int m_touchId;
    private Vector2 m_initialTouchPosition;
    private Vector2 m_lastTouchPosition;

    // Selected level info
    private int m_selectedLevelCardIndex;
	/// <summary>
	/// Runtime cards; after the purchase-state sort, a list index no longer matches a levelId, so
	/// code reads levelId and the leaderboard name from the card.
	/// </summary>
	private List<LevelCard> m_levelCardList;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		
		InputManager.Instance.ignoreInput = false;
        InputManager.Instance.inputCamera = Camera.mainCamera;

        GameManager.GetInstance().RefreshScores();

        // Perdemos local notification y la juego, es necesario saber si el usuario tiene activadas las notificaciones antes de ponerla
        if (!Blackboard.gameState.HasPurchasedGame)
        {
            Blackboard.AddLocalNotificationNextUnlock();
        }

		// Initialize the level card list with all the locked levels
		m_levelCardList = new List<LevelCard>();

		// Asks for this player's scores; results arrive later through onScoresUpdated, which is
		// subscribed in OnEnable.
		GameCenterBinding.retrieveScoresForPlayerId ( GameCenterBinding.playerIdentifier() );

		// Load level cards
		for (int i = 0; i < levelCardList.Length; i++)
        {
            // Get the level data
            GameState.LevelData levelData = Blackboard.gameState.GetLevelData(i);

			// leaderboardNames is indexed by the level index, so it must have at least as many
			// entries as levelCardList.
			LevelCard card = new LevelCard(this, i, levelCardList[i].levelCardObject, levelCardList[i].levelScene, levelData.score, GameManager.GetInstance().leaderboardNames[i]);
			
			m_levelCardList.Add(card);

            // An unpaid player's card stays locked until its set of levels opens; LoadLevel
            // refuses a card with remaining days.
            int remainingDays = Blackboard.gameState.HasPurchasedGame ? 0 : Blackboard.GetLevelLockedRemainingDays(i);
            if (remainingDays > 0)
                card.SetRemainingDays(remainingDays);
            else
                card.SetUnlocked();
			
			// Disable gui
			card.levelCard.transform.FindChild("PositionTitleText").gameObject.SetActiveRecursively(false);
			card.levelCard.transform.FindChild("RankingButton").gameObject.SetActiveRecursively(false);
			card.levelCard.transform.FindChild("PositionText").gameObject.SetActiveRecursively(false);
        }

        if (!Blackboard.gameState.HasPurchasedGame)
        {
            // Needs at least one card; an empty levelCardList throws here.
            Vector3 firstCardPosition = m_levelCardList[0].levelCard.transform.position;

            // Movemos las tarjetas para que queden agrupadas
            // Ordenamos para que estén las bloqueadas al final (ordenar la lista)
            m_levelCardList.Sort(delegate(LevelCard a, LevelCard b) { return a.GetRemainingDays().CompareTo(b.GetRemainingDays()); });

            // Recolocamos las posiciones (comenzando desde el primer sitio) para que queden centradas
            for (int i = 0; i < m_levelCardList.Count; i++)
            {
                // Lays cards out evenly from the first card's spot, e.g. first at x=0 gives x=0,
                // 75, 150. Update derives the index from camera x / 75, which only matches if the
                // cards start near x=0.
                m_levelCardList[i].levelCard.transform.position = firstCardPosition;

                firstCardPosition.x += m_distanceBetweenCards;
            }
            
        }

		// Initialize buttons
        backButton = backGameObject.GetComponent<SpriteButton>();
		musicButton = musicGameObject.GetComponent<ToggleButton> ();
		soundButton = soundGameObject.GetComponent<ToggleButton> ();
		buyButton = buyGameObject.GetComponent<SpriteButton>();
						
		if (!Blackboard.gameState.MusicOn)
		{
			musicButton.setState("MusicOff");
		}
		
		if (!Blackboard.gameState.SoundOn)
		{
			soundButton.setState("SoundFXOff");
		}
		
		if (Blackboard.gameState.HasPurchasedGame)
		{
			// Runs after the buttons are fetched because Unlock unhooks and clears buyButton.
			Unlock();
		}

		// Deactivate pop ups
		popUpBuyGameObject.SetActiveRecursively(false);
		
		// Initialize touch variables
		m_touchId = -1;
		// m_touchId of -1 means no drag in progress.
		m_initialTouchPosition = Vector2.zero;
		m_lastTouchPosition = Vector2.zero;
		
		m_selectedLevelCardIndex = 0;

		m_isAnimating = false;
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		if ( GameManager.GetInstance () != null )
			GameManager.GetInstance().CurrentStateId = GameManager.eStateId.eLevelSelectionMenu;
        
        GameObject parent = GameObject.Find("RemoveAddsParent");

        if (parent != null )
        {
            parent.SetActiveRecursively(false);

            parent.active = false;
        }
	}

    /// <summary>
    /// Called when script is enabled
    /// </summary>
    private void OnEnable()
    {
        if (backButton != null)
        {
            backButton.onTouch += this.BackButtonOnTouch;
        }

        // The buy handler is attached only before purchase; Unlock removes it and nulls buyButton,
        // so later enables skip it.
        if (buyButton != null && !Blackboard.gameState.HasPurchasedGame)
        {
            buyButton.onTouch += this.BuyButtonOnTouch;
        }

        if (musicButton != null)
        {
            musicButton.onTouch += this.MusicButtonOnTouch;
        }

        if (soundButton != null)
        {
            soundButton.onTouch += this.SoundButtonOnTouch;
        }

        GameManager.GetInstance().onScoresUpdated += onScoresUpdated;
    }

    /// <summary>
    /// Called when script is disabled
    /// </summary>
    private void OnDisable()
    {
        if (backButton != null)
        {
            backButton.onTouch -= this.BackButtonOnTouch;
        }

        // Removing a handler that was never added leaves the delegate unchanged, so this needs no
        // purchase check.
        if (buyButton != null)
        {
            buyButton.onTouch -= this.BuyButtonOnTouch;
        }

        if (musicButton != null)
        {
            musicButton.onTouch -= this.MusicButtonOnTouch;
        }

        if (soundButton != null)
        {
            soundButton.onTouch -= this.SoundButtonOnTouch;
        }

        GameManager.GetInstance().onScoresUpdated -= onScoresUpdated;
    }
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// Compute touch displacement
		float dispX = 0.0f;

		// Check if touched
		m_wasTouched = false;
        // Mouse button 0 also stands in for the first touch on device.
        if (Input.GetMouseButton(0))
        {
        	// Check new touch
        	if ( m_touchId == -1 )
        	{
        		m_initialTouchPosition = Input.mousePosition;
        		
        		// 0 marks a drag in progress; only one touch is tracked.
        		m_touchId = 0;
        	}
        	
            // Update last touch position
            m_lastTouchPosition = Input.mousePosition;

            // Calculate Displacement
            dispX = Input.mousePosition.x - m_initialTouchPosition.x;
        }
        else
        {
        	// Calculate final touch displacement
            float dispFinalX = Mathf.Abs(m_lastTouchPosition.x - m_initialTouchPosition.x);

            // Check if the player touched and actually release the touch
            if (m_touchId != -1 && dispFinalX < m_touchThreshold)
            {
                // Set only on the release frame with less than 15 px of horizontal travel.
                // LoadLevel and ShowLeaderboard check it, so a card tap only counts on that frame.
                m_wasTouched = true;
            }
        
            m_touchId = -1;
        }
        
        // Compute new position only if screen is touched and drag is longer than the threshold
        if ( m_touchId != -1 && Mathf.Abs(dispX) > m_touchThreshold )
        {
        	// Convert finger displacement into camera "world" displacement
            Vector3 dispWorld = new Vector3(dispX * m_displacementConversionFactor, 0.0f, 0.0f);

            // The camera follows the selected card plus the drag. The factor is negative, so a 100
            // px drag to the right moves the camera 35 units left.
            Vector3 pos = m_levelCardList[m_selectedLevelCardIndex].levelCard.transform.position + dispWorld + m_cameraOffset;
            pos.z = m_cameraZPosition;

            // Move the camera based on the new position 
            menuCamera.transform.position = pos;

            Vector3 posBackground = backgroundGameObject.transform.position;
            posBackground.x = menuCamera.transform.position.x;

            backgroundGameObject.transform.position = posBackground;

            m_isAnimating = true;
        }
        // Otherwise, if the displacement is lesser than the threshold, tween camera to the closest level card "plate" 
        else
        {
        	// Get the closest card index
            m_selectedLevelCardIndex = (int)Mathf.Round(menuCamera.transform.position.x / m_distanceBetweenCards);
        	
            // Clamp indexes to list boundaries
            m_selectedLevelCardIndex = m_selectedLevelCardIndex > m_levelCardList.Count - 1 ? (m_levelCardList.Count - 1) : m_selectedLevelCardIndex;
            m_selectedLevelCardIndex = m_selectedLevelCardIndex < 0 ? 0 : m_selectedLevelCardIndex;
            
            Vector3 pos = m_levelCardList[m_selectedLevelCardIndex].levelCard.transform.position + m_cameraOffset;
            pos.z = m_cameraZPosition;
            
            // Moves a frame-rate dependent fraction of the remaining distance, about 0.33 per
            // frame at 30 fps, so it eases in without landing exactly.
            menuCamera.transform.position = Vector3.Lerp(menuCamera.transform.position, pos, Time.deltaTime * m_cameraDisplacementVelocity);

            Vector3 posBackground = backgroundGameObject.transform.position;
            posBackground.x = menuCamera.transform.position.x;

            backgroundGameObject.transform.position = posBackground;

            float magnitude = Mathf.Abs(pos.x - menuCamera.transform.position.x);

            // Taps are only accepted once the camera is within 0.5 units of the card.
            if (magnitude < 0.5f)
            {
                m_isAnimating = false;
            }
        }
	}
	
	/// <summary>
	/// Callback invoked when a level card is clicked to load the level
	/// </summary>
	public void LoadLevel()
	{
        LevelCard v_levelCard = m_levelCardList[m_selectedLevelCardIndex];

		// Loads only a tapped, settled card with no remaining days.
		if (!m_isAnimating && m_wasTouched && v_levelCard.GetRemainingDays() == 0)
		{
            SoundManager.Instance.Play2DSound(buttonClickSound);

			Blackboard.activeGameLevel = (Blackboard.eLevelId)m_levelCardList[m_selectedLevelCardIndex].levelId;

            string level = m_levelCardList[m_selectedLevelCardIndex].levelScene;
			LoadingScene.loadScene ( level );
		}
	}

    /// <summary>
    /// Callback invoked when the leaderboards button is clicked
    /// </summary>
    public void ShowLeaderboard()
    {
        if (!m_isAnimating && m_wasTouched)
        {
            Blackboard.eLevelId v_levelId = (Blackboard.eLevelId)m_levelCardList[m_selectedLevelCardIndex].levelId;
            GameManager.GetInstance().ShowLeaderboard(v_levelId);
        }
    }

	public void Unlock()
	{
		for(int i = 0; i < m_levelCardList.Count; i++)
		{
			m_levelCardList[i].SetUnlocked();
		}

		buyGameObject.SetActiveRecursively(false);
		
		if (buyButton != null) {
			buyButton.onTouch -= this.BuyButtonOnTouch;
		}
		
		// Nulled so OnDisable and later calls skip the buy button.
		buyButton = null;
	}
	
	public void BackButtonOnTouch(DeviceInput input)
	{
		LoadingScene.loadScene( "MainMenu" );	
	}

    public void BuyButtonOnTouch(DeviceInput input)
    {
        if (!Blackboard.gameState.HasPurchasedGame && !m_isAnimating)
        {
            FlurryBinding.logEvent("ClickedBuyButton", false);

            popUpBuyGameObject.SetActiveRecursively(true);
        }
    }
	
	public void MusicButtonOnTouch(DeviceInput input)
	{
		string state = musicButton.getCurrentState();
		
		if (state == "MusicOff")
		{
			MusicManager.Instance.setVolume(0.0f);	
			Blackboard.gameState.MusicOn = false;
		}
		else if ( state == "MusicOn")
		{
			MusicManager.Instance.setVolume(1.0f);
			Blackboard.gameState.MusicOn = true;
		}
	}
	
	public void SoundButtonOnTouch(DeviceInput input)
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
	}

    public void onScoresUpdated()
    {
        // Cards are matched by leaderboard name because sorting breaks index order. LevelDataList
        // and leaderboardNames must be aligned by level index.
        for (int i = 0; i < Blackboard.gameState.LevelDataList.Length; ++i)
        {
            string leaderBoardName = GameManager.GetInstance().leaderboardNames[i];

            for (int j = 0; j < m_levelCardList.Count; ++j)
            {
                if (m_levelCardList[j].leaderboardName == leaderBoardName)
                {
                    GameState.LevelData levelData = Blackboard.gameState.GetLevelData(i);

                    Debug.Log("UPDATING SCORE FOR " + leaderBoardName + ":" + levelData.score + " RANK: " + levelData.rank);

                    m_levelCardList[j].SetHighestScore(levelData.score);
                    m_levelCardList[j].SetLeaderboardPosition(levelData.rank);
                    break;
                }
            }
        }
    }
}
