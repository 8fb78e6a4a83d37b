/*
 * Slides a pause panel between a hidden spot 250 units below the HUD and the HUD's own position.
 * Show and Hide only set the target and start the animation. Update moves the panel each frame
 * and, on arrival, records whether it is hidden; after a hide, it tells the Hud to resume the
 * game. Button callbacks switch sound and music and save the choice, while quit and resume are
 * ignored during an animation.
 */
using UnityEngine;

public class PauseMenu
{
	#region Members
	private GameObject m_pauseMenu;
	
	private Vector3 m_targetPosition;
	
	// Offset vectors is very poorly reusable, but for consistency its going to be used
	private Vector3 m_hiddenOffset = new Vector3( 0, -250, 0 );
	
	private Vector3 m_hiddenPosition;
	private Vector3 m_showingPosition;
	
	private float m_menuDisplacementVelocity = 15f;
	
	private bool m_isHidden;
	private bool m_isAnimating;
	
	private SpriteButton m_returnButton;
	private SpriteButton m_quitButton;
	private ToggleButton m_soundButton;
	private ToggleButton m_musicButton;
	
	private Hud m_hud;
	#endregion
	
	#region Constructors
	public PauseMenu( Hud hud, GameObject pauseMenuObject )
	{
		m_pauseMenu = pauseMenuObject;
		
		// Each named child must exist under the pause menu object, since the lookup results are
		// used directly.
		m_quitButton = m_pauseMenu.transform.FindChild("PauseMenuQuitButton").gameObject.GetComponent<SpriteButton>();
		m_returnButton = m_pauseMenu.transform.FindChild("PauseMenuReturnButton").gameObject.GetComponent<SpriteButton>();
		m_soundButton = m_pauseMenu.transform.FindChild("PauseMenuSoundButton").gameObject.GetComponent<ToggleButton>();
		m_musicButton = m_pauseMenu.transform.FindChild("PauseMenuMusicButton").gameObject.GetComponent<ToggleButton>();
		m_returnButton.onTouch += ResumeButtonOnTouch;
		m_quitButton.onTouch += QuitButtonOnTouch;
		m_soundButton.onTouch += SoundButtonOnTouch;
		m_musicButton.onTouch += MusicButtonOnTouch;
		
		// Only the off states are set here; otherwise each toggle keeps the state it was created
		// with.
		if( !Blackboard.gameState.MusicOn )
		{
			m_musicButton.setState( "MusicOff" );
		}
		if( !Blackboard.gameState.SoundOn )
		{
			m_soundButton.setState( "SoundFXOff" );
		}
		
		// The menu hidden position is down the hud object
		// While the menu is showing, menu position will be the same as the hud object
		
		m_hiddenPosition = hud.gameObject.transform.position + m_hiddenOffset;
		m_showingPosition = hud.gameObject.transform.position;
		
		pauseMenuObject.transform.position = m_hiddenPosition;
		m_targetPosition = m_hiddenPosition;
		
		m_isHidden = true;
		m_isAnimating = false;
		
		m_hud = hud;
	}
	#endregion
	
	#region Accessor methods
	public bool IsAnimating
	{
		get
		{
			return m_isAnimating;
		}
	}
	public bool IsHidden
	{
		get
		{
			return m_isHidden;
		}
	}
	#endregion
	
	#region Callback methods
	private void SoundButtonOnTouch( DeviceInput _touchInfo )
	{
		string current_state = m_soundButton.getCurrentState();
		// The state names map to volume 0 or 1. Any other state changes nothing, yet the game is
		// saved either way.
		if( current_state == "SoundFXOff" )
		{
			SoundManager.Instance.setVolume(0);
			Blackboard.gameState.SoundOn = false;
		}
		else if( current_state == "SoundFXOn" )
		{
			SoundManager.Instance.setVolume(1);
			Blackboard.gameState.SoundOn = true;
		}
		Blackboard.SaveGame();
	}
	private void MusicButtonOnTouch( DeviceInput _touchInfo )
	{
		string current_state = m_musicButton.getCurrentState();
		if( current_state == "MusicOff" )
		{
			MusicManager.Instance.setVolume(0);
			Blackboard.gameState.MusicOn = false;
		}
		else if( current_state == "MusicOn" )
		{
			MusicManager.Instance.setVolume(1);
			Blackboard.gameState.MusicOn = true;
		}
		Blackboard.SaveGame();
	}
	private void QuitButtonOnTouch(DeviceInput _touchInfo)
	{
		if( !m_isAnimating )
		{
			m_hud.m_playingState.Exit();
		}
	}
	private void ResumeButtonOnTouch(DeviceInput _touchInfo)
	{
		if(!m_isAnimating)
		{
			Hide();
		}
	}
	#endregion
	
	#region Methods
	public void Update(float deltaTime)
	{
		// Lerping by deltaTime * 15 covers a fixed share of the remaining distance each frame,
		// about a quarter at 60 frames per second, so the first frame of a 250-unit move advances
		// roughly 62 units.
		if(m_isAnimating)
		{
			// move the menu
			m_pauseMenu.transform.position = Vector3.Lerp(m_pauseMenu.transform.position, m_targetPosition, deltaTime * m_menuDisplacementVelocity);
			float sqrDistance = Vector3.SqrMagnitude(m_targetPosition - m_pauseMenu.transform.position);
			// Arrival means a squared distance under 0.1, about 0.32 units, and the panel is not
			// snapped to the exact target.
			if(Mathf.Abs(sqrDistance) < 0.1f)
			{
				// stop animation and (un)freeze the game depending on hidden/showing
				m_isAnimating = false;
				// The game resumes only once the hide animation has finished, not when Hide is
				// called.
				if(m_targetPosition == m_hiddenPosition)
				{
					m_isHidden = true;
					m_hud.ResumeGame();
				}
				else
				{
					m_isHidden = false;
				}
			}
			else
			{
				m_isAnimating = true;
			}
		}
	}
	
	public void Show()
	{
		m_targetPosition = m_showingPosition;
		m_isAnimating = true;
	}
	
	public void Hide()
	{
		m_targetPosition = m_hiddenPosition;
		m_isAnimating = true;
	}
	#endregion
}
