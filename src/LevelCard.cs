/*
 * A plain class, not a component, that wraps one level card of the level-selection menu. The
 * constructor finds the card's child buttons and labels by name, fills in the best score, hides
 * the rank labels and routes button touches back to the owning MenuLevelSelect. After that the
 * card is updated through its setters, and remainingLockedDays keeps the lock countdown for
 * GetRemainingDays.
 */
using UnityEngine;

public class LevelCard
{
    public LevelCard( MenuLevelSelect menuSelect, int id, GameObject levelCardObject, string scene, int highestScore, string _leaderboardName )
    {
        remainingLockedDays = 0;
        levelCard = levelCardObject;
        menu = menuSelect;
        levelScene = scene;
        levelId = id;
        leaderboardName = _leaderboardName;

        // Each named child must exist under the card; if one is missing, FindChild returns null
        // and the constructor throws.
        loadLevelButton = levelCard.transform.FindChild( "CardBackgroundTop" ).gameObject.GetComponent<SpriteButton>();
        buyButton = levelCard.transform.FindChild( "LockedButton" ).gameObject.GetComponent<SpriteButton>();
        rankingButton = levelCard.transform.FindChild( "RankingButton" ).gameObject.GetComponent<SpriteButton>();

        highestScoreLabel = levelCard.transform.FindChild( "ScoreText" ).gameObject.GetComponent<exSpriteFont>();
		leaderboardPosLabel = levelCard.transform.FindChild( "PositionText" ).gameObject.GetComponent<exSpriteFont>();
        daysRemainingToUnlock = levelCard.transform.FindChild( "LockedDaysText" ).gameObject.GetComponent<exSpriteFont>();
        daysToUnlockTitle = levelCard.transform.FindChild( "LockedDays" ).gameObject.GetComponent<exSpriteFont>();

        highestScoreLabel.text = highestScore.ToString();
        positionTitle = levelCard.transform.FindChild( "PositionTitleText" ).gameObject.GetComponent<exSpriteFont>();
        // The position label and its title start hidden until SetLeaderboardPosition gets a rank.
        leaderboardPosLabel.gameObject.SetActiveRecursively( false );
        positionTitle.gameObject.SetActiveRecursively( false );

        // The load and buy buttons get touch handlers; the ranking button is hidden by the menu.
        loadLevelButton.onTouch += new SpriteButton.TouchHandler( this.LoadLevelButtonOnTouch );
        buyButton.onTouch += new SpriteButton.TouchHandler( this.BuyButtonOnTouch );
    }

    private void LoadLevelButtonOnTouch( DeviceInput _touchInfo )
    {
        // No card data is passed, not even levelScene or levelId.
        menu.LoadLevel();
	}

    private void BuyButtonOnTouch( DeviceInput _touchInfo )
    {
        menu.BuyButtonOnTouch( _touchInfo );
    }

    private void RankingButtonOnTouch( DeviceInput _touchInfo )
    {
        menu.ShowLeaderboard();
    }

    
    /// <summary>
    /// Hides the buy button, then calls SetRemainingDays(0) to hide both day labels.
    /// </summary>
    public void SetUnlocked()
    {
        levelCard.transform.FindChild( "LockedButton" ).gameObject.SetActiveRecursively( false );
        SetRemainingDays( 0 );
    }

    /// <summary>
    /// Example: 3 shows the buy button and sets the text to "3"; -2 stores and shows -2 but leaves
    /// the button as it was; 0 hides both day labels and keeps remainingLockedDays unchanged. Once
    /// the labels are hidden, a later nonzero value changes their text but does not show them
    /// again.
    /// </summary>
    public void SetRemainingDays( int lockedDaysRemaining )
    {
        if ( lockedDaysRemaining > 0 )
        {
            levelCard.transform.FindChild( "LockedButton" ).gameObject.SetActiveRecursively( true );
        }

        if ( lockedDaysRemaining != 0 )
        {
            remainingLockedDays = lockedDaysRemaining;
            daysRemainingToUnlock.text = lockedDaysRemaining.ToString();
        }
        else
        {
            daysRemainingToUnlock.gameObject.active = false;
            daysToUnlockTitle.gameObject.active = false;
        }
    }

    public int GetRemainingDays()
    {
        return remainingLockedDays;
    }

    public void SetHighestScore( int highestScore )
    {
        highestScoreLabel.text = highestScore.ToString();
    }

    public void SetLeaderboardPosition( int leaderboardPosition )
    {
        // A position of 0 means no rank, so the label keeps its previous text and visibility.
        if ( leaderboardPosition != 0 )
        {
            leaderboardPosLabel.text = leaderboardPosition.ToString();
            leaderboardPosLabel.gameObject.SetActiveRecursively( true );
            positionTitle.gameObject.SetActiveRecursively( true );
        }
    }

    [HideInInspector]
    public GameObject levelCard;

    public string levelScene;
    public int levelId;
    public exSpriteFont daysRemainingToUnlock;
    public exSpriteFont daysToUnlockTitle;
    public string leaderboardName;
    /// <summary>
    /// Holds the last nonzero value given to SetRemainingDays and starts at 0.
    /// </summary>
    private int remainingLockedDays;

    private MenuLevelSelect menu;
    private exSpriteFont highestScoreLabel;
    private exSpriteFont leaderboardPosLabel;
    private exSpriteFont positionTitle;
    private SpriteButton loadLevelButton;
    private SpriteButton buyButton;
    private SpriteButton rankingButton;
}
