/*
 * Runs the in-game HUD: score label, collision icon list, pause menu, retry and menu buttons,
 * combo multiplier and help screen. Awake finds the PlayingState object, shows the help screen
 * during the first three levels played and sets the HUD camera for input. Start builds the icon
 * list and pause menu and shifts the buttons for the screen. Each Update measures real elapsed
 * time, advances the pause menu, advances the icons while the menu is hidden and refreshes the
 * combo display. Button handlers forward to PlayingState whenever it was found.
 */
using UnityEngine;

public class Hud : MonoBehaviour {

#region variables
    public GameObject  m_hudIconPrefab;
    public GameObject m_helpScreen;
    public Transform m_helpScreenSpawnPosition;
    public GameObject m_hudScoreObject;
    public GameObject m_pauseMenuObject;
    public GameObject m_finalScoresMenuObject;
    public GameObject m_hudRetyButtonObject;
    public GameObject m_hudMenuButtonObject;
    public GameObject m_hudTapObstacleButtonObject;
	public Thunder m_Thunder;
	public exSpriteFont m_comboMultiplier;
	
	public AudioClip scoreSound;
	
	public enum TEXTURE_NAMES
	{
	    ArmHit,
	    ArmBreak,
	    ArmDismember,
	    LegHit,
	    LegBreak,
	    LegDismember,
	    HeadHit,
	    HeadBreak,
	    HeadDismember,
	    BodyHit,
	    BodyBreak,
	    PelvisHit,
	    Cristals,
	    Spikes,
	    RadialSaw,
	    TNT,
	    Trituradora,
	    Flames,
	    None
	}
	
	//auxiliars
	[HideInInspector]
	public PlayingState m_playingState;
	private PauseMenu m_pauseMenu;
	private exSpriteFont m_scoreLabel;
	private IconList m_iconList;
	private SpriteButton m_retryButton;
	private SpriteButton m_menuButton;
	private SpriteButton m_tapObstacleSprite;
	private GameObject m_helpScreenInstance;
    /// <summary>
    /// Speed constant for the score display.
    /// </summary>
    private const int m_scoreVelocity = 4000;
	/// <summary>
	/// Number of times the help screen is shown.
	/// </summary>
	private const int m_helpScreenTimes = 3;
	private float m_previousTimeStamp;
	private int m_lastComboMultiplier;
	private Color m_originalComboMultiplierColor;
#endregion
	
	#region initialization
    void Awake()
    {
		GameObject _playingStateObject = GameObject.Find("PlayingState");
		if(_playingStateObject!=null){
			m_playingState = _playingStateObject.GetComponent<PlayingState>();
		}
		
		// The counter rises each time a HUD is created, so the help screen appears while the
		// counter is still below three.
		if (Blackboard.gameState.HelpScreenCounter < m_helpScreenTimes)
		{
			Blackboard.gameState.HelpScreenCounter++;
			m_helpScreenInstance = (GameObject)Instantiate(m_helpScreen, m_helpScreenSpawnPosition.position, Quaternion.identity);
			SpriteButton _helpScreenSpriteButton = m_helpScreenInstance.transform.FindChild("AcceptBuyButton").GetComponent<SpriteButton>();
			_helpScreenSpriteButton.onTouch += removeHelpButtonOnTouch;
		}

		InputManager.Instance.ignoreInput = false;

		Camera[] cameras = Camera.allCameras;
		foreach(Camera cam in cameras){
			// Input is read through the camera named "Hud Camera"; if none has that name, the
			// input camera is left unchanged.
			if(cam.name == "Hud Camera"){
				InputManager.Instance.inputCamera = cam;
				break;
			}
		}

		// The label's starting bottom colour is the start point for the combo colour blend.
		m_originalComboMultiplierColor = m_comboMultiplier.botColor;
    }

    // Use this for initialization
    void Start () 
    {
        m_previousTimeStamp = 0;
		m_iconList = new IconList(this.gameObject, m_hudIconPrefab);
		
        m_scoreLabel = m_hudScoreObject.GetComponent<exSpriteFont>();
		m_scoreLabel.text = "0";
		
        m_retryButton = m_hudRetyButtonObject.GetComponent<SpriteButton>();
		m_menuButton = m_hudMenuButtonObject.GetComponent<SpriteButton>();
        m_pauseMenu = new PauseMenu(this, m_pauseMenuObject);
				
		m_retryButton.onTouch += retryButtonOnTouch;
        m_menuButton.onTouch += menuButtonOnTouch;
		
		// Offsets are added to the current positions, so each call shifts the buttons again; this
		// runs once per HUD.
		fitButtonsToScreen();
	}
	#endregion
    	
	public void ResumeGame(){
		if(m_playingState!=null){
			m_playingState.Resume();
		}
	}
	
    public void Reset()
    {
        m_scoreLabel.text = "0";
        m_iconList.Reset();
        hideTapObstacle();
		// Makes the menu button's object active again.
		m_menuButton.gameObject.active = true;
    }

    public void ResetIconList()
    {
        m_iconList.Reset();
    }

    #region events
    private void menuButtonOnTouch(DeviceInput _touchInfo)
    {
        // Ignores touches while the pause menu is animating or already showing.
        if (!m_pauseMenu.IsAnimating && m_pauseMenu.IsHidden)
        {
			if(m_playingState!=null){
				m_playingState.Pause();
			}
            
            m_pauseMenu.Show();
        }
    }

    private void retryButtonOnTouch(DeviceInput _touchInfo)
    {
		if(m_playingState!=null){
			m_playingState.Retry();
		}
    }

    private void removeHelpButtonOnTouch(DeviceInput _touchInfo)
    {
        if(m_helpScreenInstance != null){
            SpriteButton _helpScreenSpriteButton = m_helpScreenInstance.transform.FindChild("AcceptBuyButton").GetComponent<SpriteButton>();
            // The handler is detached before the help screen is destroyed, so the button no longer
            // calls it.
            _helpScreenSpriteButton.onTouch -= removeHelpButtonOnTouch;

			// It is not necessary to call Exit scene, remove is enough because
			// HUD is loaded additively 
			Destroy(m_helpScreenInstance);
        }
    }
    #endregion

    #region gameloop
    void Update()
    {
        // On the first frame the stored time is 0, so it is set to now and the elapsed time is 0.
        // Real time is used, so the delta does not follow Time.timeScale.
        if (m_previousTimeStamp == 0) m_previousTimeStamp = Time.realtimeSinceStartup;
        float _incrTime = Time.realtimeSinceStartup - m_previousTimeStamp;
        m_previousTimeStamp = Time.realtimeSinceStartup;

        // The pause menu is always advanced; the icons move only while the menu is hidden and
        // still.
        m_pauseMenu.Update(_incrTime);

        if (!m_pauseMenu.IsAnimating && m_pauseMenu.IsHidden)
        {
            m_iconList.Update(_incrTime);
        }

		if(Input.GetButtonDown("Jump"))
        {
        }
		
		updateComboMultiplier();
    }
    #endregion

    #region iconList
    public void addCollision(TEXTURE_NAMES textureName, int score)
    {
        // The icon is identified by the enum member's name, so TEXTURE_NAMES.TNT is passed as
        // "TNT".
        m_iconList.PushIcon(textureName.ToString(), score);
    }
	#endregion

    #region tap_sprite_obstacle
    public void showTapObstacle()
    {
		// Slides the tap-obstacle button up to local y -53 over 0.5 seconds; hideTapObstacle moves
		// it back to -260.
		iTween.MoveTo(m_hudTapObstacleButtonObject, iTween.Hash("y", -53, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo, "time", 0.5f));
    }

    public void hideTapObstacle()
    {
		iTween.MoveTo(m_hudTapObstacleButtonObject, iTween.Hash("y", -260, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo, "time", 0.5f));
    }
    #endregion

    #region hud score

    public void SetMainScore(int totalScore)
    {
        m_scoreLabel.text = "" + totalScore;
		
		SoundManager.Instance.Play2DSound(scoreSound, 1f, 0, 0.4f);
    }
	
	public void updateComboMultiplier(){
		
		int comboMultiplier = m_playingState.getComboMultiplier();
		
		Color targetColor = Color.red;
		// The bottom colour blends from the original toward red in proportion to the combo. With
		// combo 2 and maximum 4 the progress is 0.5, halfway; Color.Lerp clamps the progress to
		// [0,1].
		float progress = (float)comboMultiplier/(float)m_playingState.getMaxComboMultiplier();
		Color botColor = Color.Lerp(m_originalComboMultiplierColor, targetColor, progress);
		
		// When the combo grows, running tweens are stopped and the scale is reset, so that
		// repeated increases restart the pop to 1.3 and the return to 1 after 0.32 seconds.
		if(comboMultiplier>m_lastComboMultiplier){
			iTween.Stop(m_comboMultiplier.gameObject);
			m_comboMultiplier.gameObject.transform.localScale = Vector3.one;
			iTween.ScaleTo(m_comboMultiplier.gameObject, iTween.Hash("time", 0.3f, "scale", Vector3.one*1.3f, "easetype", iTween.EaseType.easeOutCirc));
			iTween.ScaleTo(m_comboMultiplier.gameObject, iTween.Hash("time", 0.3f, "scale", Vector3.one, "delay", 0.32f, "easetype", iTween.EaseType.easeOutCirc));
		}else if(comboMultiplier<m_lastComboMultiplier){
		}
		
		// The thunder fires once, when the combo first reaches the maximum, not on every frame at
		// the maximum.
		if(comboMultiplier!=m_lastComboMultiplier && comboMultiplier == m_playingState.getMaxComboMultiplier()){
			m_Thunder.launchThunder();
		}
		
		m_lastComboMultiplier = comboMultiplier;
		m_comboMultiplier.text = "x"+m_playingState.getComboMultiplier();
		m_comboMultiplier.botColor = botColor;
		
	}
	
	public void fitButtonsToScreen(){
		
		float xAddLowRes = 0;
		float yAddLowRes = 0;
		float xAddScreenRatio = 0;
		float yAddScreenRatio = 0; 
			
		// In the editor, or once the game is purchased, buttons move 16 units lower.
		if(Application.isEditor || Blackboard.gameState.HasPurchasedGame){
			xAddLowRes = 0;
			yAddLowRes = 16;
		}

		float screenAspectRatio = (float)Screen.width/(float)Screen.height;
		
		//ipad
		if(screenAspectRatio == 0.75){
			xAddScreenRatio = 8;
			yAddScreenRatio = 0;
		}else if(Mathf.Approximately(screenAspectRatio, 2.0f/3.0f)){ //iphone retina 4
			xAddScreenRatio = 0;
			yAddScreenRatio = 0; 
		}else{ //16:9 and default screens
			xAddScreenRatio = 8;
			yAddScreenRatio = 0;
		}
		
		float xAdd = xAddLowRes+xAddScreenRatio;
		float yAdd = yAddLowRes+yAddScreenRatio;
		
		// The menu button and combo label move right by xAdd, while the retry button and score
		// label move left; only the two buttons move down by yAdd.
		m_menuButton.transform.position = new Vector3(m_menuButton.transform.position.x+xAdd, m_menuButton.transform.position.y-yAdd, m_menuButton.transform.position.z);
		
		m_retryButton.transform.position = new Vector3(m_retryButton.transform.position.x-xAdd, m_retryButton.transform.position.y-yAdd, m_retryButton.transform.position.z);
		
		m_scoreLabel.transform.position = new Vector3(m_scoreLabel.transform.position.x-xAdd, m_scoreLabel.transform.position.y, m_scoreLabel.transform.position.z);
		
		m_comboMultiplier.transform.position = new Vector3(m_comboMultiplier.transform.position.x+xAdd, m_comboMultiplier.transform.position.y, m_comboMultiplier.transform.position.z);			
	}
	#endregion
}
