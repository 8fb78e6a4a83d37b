/*
 * Persistent singleton that links saved progress in Blackboard to Game Center leaderboards, the
 * StoreKit purchase of the full game, ads and a Flurry session. Awake loads the saved game, stamps
 * the first-play date and starts authentication and score retrieval, while Start sets up ads only
 * for players who have not bought the game. Scores flow both ways: UploadAndStoreScore keeps each
 * level's best plus a running total and reports both, and scoresForPlayerIdLoaded merges server
 * scores back into Blackboard, then raises onScoresUpdated. A purchase is guarded by isPurchasing
 * and ends in purchaseSuccessfulAction, which unlocks whichever menu the current state names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private String flurryApplicationId = "YOUR_FLURRY_APPLICATION_ID";
    private string inAppProductName = "zombie_unlock_full_game";
    private static GameManager gameManagerInstance;

    /// <summary>
    /// Entry i names the board of level i. Loops index the total at position eLevelCount, while
    /// UploadAndStoreScore uses the last entry, so the array must hold exactly eLevelCount + 1
    /// names.
    /// </summary>
    public String[] leaderboardNames =
    {
"zombie_level_1",
"zombie_level_2",
"zombie_level_3",
"zombie_level_4",
"zombie_level_5",
"zombie_level_6",
"zombie_level_7",
"zombie_level_8",
"zombie_level_9",
"zombie_level_10",
"zombie_level_11",
"zombie_level_12",
"Total"
    };

    //Define all possible state ID's the game can reach
    // in this game all menu levels are considered as only one state (eMainMenu)
    // so the tutorial state only intercepts the eGame state so it can set
    // the appropiated values for the tutorial InGame interface
    public enum eStateId { eMainMenu, eLevelSelectionMenu, eGame, eStateCount, eStateNone };

    /// <summary>
    /// Raised after a list of player scores from Game Center has been merged into Blackboard.
    /// </summary>
    public delegate void ScoresHandler();
    public event ScoresHandler onScoresUpdated;

    // Current state's ID
    private eStateId currentStateId = eStateId.eMainMenu;

    // This flags when there is a purchase being done
    // so we don't fire another until it's finished
    private bool isPurchasing;
        
    // Singleton reference to the GameManager
    public static GameManager GetInstance()
    {
        return gameManagerInstance;
    }

    // Getter and setter of the current state's ID
    public eStateId CurrentStateId
    {
        set{ currentStateId = value; }
        get{ return currentStateId; }
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);

        // Each Awake overwrites this static, so GetInstance returns the GameManager that woke most
        // recently, or null before any has woken.
        gameManagerInstance = gameObject.GetComponent<GameManager>();

        isPurchasing = false;
        // The state starts as eStateNone, so purchaseSuccessfulAction unlocks no menu until other
        // code sets the state through CurrentStateId.
        CurrentStateId = eStateId.eStateNone;

        if ( GameCenterBinding.isGameCenterAvailable() )
        {
            GameCenterBinding.authenticateLocalPlayer();
            GameCenterBinding.retrieveScores( false, GameCenterLeaderboardTimeScope.AllTime, 1, 100 );
        }

        Blackboard.LoadGame();

        if ( Blackboard.gameState.FirstExecution )
        {
            // The time of day is dropped: a first run at 18:40 stores that same day at 00:00.
            DateTime now = DateTime.Now;
            Blackboard.gameState.FirstPlayedDate = new DateTime( now.Year, now.Month, now.Day );
            Blackboard.gameState.FirstExecution = false;
        }

        FlurryBinding.startSession( flurryApplicationId );
    }

    private void Start()
    {
        // InitAds must come before SubscribeToAdsEvents, because subscribing depends on the
        // network flag that InitAds sets.
        if ( !Blackboard.gameState.HasPurchasedGame )
        {
            AdsManager.InitAds();
            AdsManager.SubscribeToAdsEvents();
        }
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so on the first enable no network has been chosen yet and
        // this call does nothing; it takes effect on later re-enables.
        AdsManager.SubscribeToAdsEvents();
        GameCenterManager.playerAuthenticated += playerAuthenticated;
        GameCenterManager.scoresForPlayerIdLoaded += scoresForPlayerIdLoaded;
        StoreKitManager.purchaseSuccessfulEvent += purchaseSucceeded;
        StoreKitManager.purchaseCancelledEvent += purchaseCancelled;
        StoreKitManager.purchaseFailedEvent += purchaseFailed;
    }

    void OnDisable()
    {
        AdsManager.UnsubscribeFromAdsEvents();
        GameCenterManager.playerAuthenticated -= playerAuthenticated;
        GameCenterManager.scoresForPlayerIdLoaded -= scoresForPlayerIdLoaded;
        StoreKitManager.purchaseSuccessfulEvent -= purchaseSucceeded;
        StoreKitManager.purchaseCancelledEvent -= purchaseCancelled;
        StoreKitManager.purchaseFailedEvent -= purchaseFailed;
    }
	
    public void Update()
    {
        // On Android the back key arrives as Escape, so pressing it quits the app.
        if ( Input.GetKeyDown( KeyCode.Escape ) )
        {
            Application.Quit();
        }
    }

	public void PurchaseFullVersion ()
	{
		// Only the failure, cancel and success callbacks clear the flag; until one of them
		// arrives, further purchase requests are ignored.
		if ( !isPurchasing )
		{
			isPurchasing = true;
			StoreKitBinding.purchaseProduct( inAppProductName, 1 );
		}
	}

    public void UploadAndStoreScore( int levelIndex, int score )
    {
        // Indices at or past eLevelCount, the total slot among them, return without storing or
        // reporting anything.
        if ( levelIndex >= (int)Blackboard.eLevelId.eLevelCount ) return;

        int totalScore = 0;

        // Example: with a stored 100, a run of 150 stores 150 and recomputes the total as the sum
        // of every level's best, while a run of 80 leaves both unchanged.
        if ( score > Blackboard.gameState.LevelDataList[levelIndex].score )
        {
            Blackboard.gameState.LevelDataList[levelIndex].score = score;

            int zombieLevels = (int)Blackboard.eLevelId.eLevelCount;

            for ( int i = 0; i < zombieLevels; ++i )
            {
                totalScore += Blackboard.gameState.LevelDataList[i].score;
            }

            // The total lives one entry past the last level, so LevelDataList needs eLevelCount +
            // 1 entries.
            Blackboard.gameState.LevelDataList[zombieLevels].score = totalScore;
        }

        if ( GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated() )
        {
            // The run's score is sent as it is, even when it is lower than the stored best.
            GameCenterBinding.reportScore( score, leaderboardNames[levelIndex] );
            // The stored total is reported whether or not the score is a new best.
            GameCenterBinding.reportScore( Blackboard.gameState.LevelDataList[(int)Blackboard.eLevelId.eLevelCount].score, leaderboardNames[leaderboardNames.Length - 1] );
        }
    }

    public void ShowLeaderboard()
    {
        if ( GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated() )
        {
            GameCenterBinding.showLeaderboardWithTimeScope( GameCenterLeaderboardTimeScope.AllTime );
        }
    }

    public void ShowLeaderboard( Blackboard.eLevelId levelId )
    {
        // This uses the same bound as UploadAndStoreScore, so the total board cannot be picked by
        // index here.
        if ( levelId >= Blackboard.eLevelId.eLevelCount ) return;

        if ( GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated() )
        {
            GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard( GameCenterLeaderboardTimeScope.AllTime, leaderboardNames[(int)levelId] );
        }
    }

    public void RefreshScores()
    {
        if ( GameCenterBinding.isGameCenterAvailable() )
        {
            GameCenterBinding.authenticateLocalPlayer();
            GameCenterBinding.retrieveScores( false, GameCenterLeaderboardTimeScope.AllTime, 1, 100 );
        }
    }

    void playerAuthenticated()
    {
        // Sends one request per level board plus one for the total board; each answer comes back
        // through scoresForPlayerIdLoaded.
        int leaderboardsSize = (int)Blackboard.eLevelId.eLevelCount + 1;

        for ( int j = 0; j < leaderboardsSize; ++j )
        {
            String theLeaderboardName = leaderboardNames[j];
            Debug.Log( "Request player score for leaderboard " + theLeaderboardName );
            GameCenterBinding.retrieveScoresForPlayerId( GameCenterBinding.playerIdentifier(), theLeaderboardName );
        }
    }

    void playerFailedToAuthenticate (string error)
    {
    }

    void playerLoggedOut()
    {
    }

    void playerDataLoaded (List<GameCenterPlayer> players)
    {
    }

    void loadPlayerDataFailed( string error )
    {
    }

    void categoriesLoaded (List<GameCenterLeaderboard> leaderboards)
    {
    }

    void loadCategoryTitlesFailed (string error)
    {
    }

    void scoresLoaded (List<GameCenterScore> scores)
    {
    }

    void retrieveScoresFailed( string error )
    {
    }

    void retrieveScoresForPlayerIdFailed( string error )
    {
    }

    void scoresForPlayerIdLoaded( List<GameCenterScore> scores )
    {
        Debug.Log("scoresForPlayerIdLoaded numberOf: " + scores.Count );

        // The range includes index eLevelCount, so the server's total board updates the total slot
        // of LevelDataList.
        int levels = (int)Blackboard.eLevelId.eLevelCount + 1;
        foreach ( GameCenterScore score in scores )
        {
            for ( int i = 0; i < levels; ++i )
            {
                // The break below makes the first matching name the only one used, and a category
                // with no matching name is skipped.
                if ( score.category == leaderboardNames[i] )
                {
                    Debug.Log("scoresForPlayerIdLoaded name: " + score.category + " " + score.rank + " " + score.value );
                    
                    if ( score.rank != 0 ) // 0 = NONE !!
                    {
                        Blackboard.gameState.LevelDataList[i].rank = score.rank;
                    }

                    // A higher server value is taken without recomputing the local total; in this
                    // loop the total slot changes only through the total board's own entry.
                    if ( score.value > Blackboard.gameState.LevelDataList[i].score )
                    {
                        Blackboard.gameState.LevelDataList[i].score = score.value;
                    }
                    else if ( score.value < Blackboard.gameState.LevelDataList[i].score )
                    {
                        // For index eLevelCount this re-upload returns at once, because
                        // UploadAndStoreScore rejects that index. For a level, the stored best
                        // equals itself and is not a new best, so only the level and total reports
                        // go out.
                        Debug.Log( "UPLOADING HIGHER STORED SCORES" );
                        // The server value is lower than the stored best, so the stored best is
                        // reported again.
                        GetInstance().UploadAndStoreScore( i, Blackboard.gameState.LevelDataList[i].score );
                    }

                    break;
                }
            }
        }

        // Raised once per list, after every score in it is processed, and only when a listener is
        // attached.
        if ( onScoresUpdated != null )
        {
            Debug.Log("ON SCORES UPDATED");
            onScoresUpdated();
        }
    }

    void reportScoreFinished (string category)
    {
    }

    void reportScoreFailed (string error)
    {
    }

    void productListRequestFailed( string error )
    {
    }

    void receiptValidationSuccessful()
    {
    }

    void receiptValidationFailed( string error )
    {
    }

    void receiptValidationRawResponseReceived( string response )
    {
            
    }

    void purchaseFailed( string error )
    {
        // Clearing the guard lets PurchaseFullVersion start a new request.
        isPurchasing = false;
    }

    void purchaseCancelled( string error )
    {
        // A cancel resets the guard in the same way as a failure.
        isPurchasing = false;
	}
	
	void purchaseSuccessfulAction()
	{
        // The flag is set before any UI work, so it holds even when the state names no menu to
        // unlock.
        Blackboard.gameState.HasPurchasedGame = true;

        // eGame and eStateNone match no case, so nothing in the UI is unlocked for them.
        switch ( currentStateId )
        {
            case eStateId.eMainMenu:
                // The lookup is by object name, so the named object must exist in the scene loaded
                // for this state.
                GameObject.Find( "Main Node" ).GetComponent<MainMenu>().Unlock();
                break;
            case eStateId.eLevelSelectionMenu:
                GameObject.Find( "Main Camera" ).GetComponent<MenuLevelSelect>().Unlock();
                break;
        }

        // The banner is destroyed, not hidden; AdsManager acts on it only when Mobclix was chosen.
        AdsManager.HideBanner( true );
        
        isPurchasing = false;
	}

	void purchaseSucceeded( string productId)
	{
		Logger.Log ("purchased product: " + productId);
		purchaseSuccessfulAction();
	}

	void restoreTransactionsFailed( string error )
	{
	}

	void restoreTransactionsFinished()
	{
	}
}
