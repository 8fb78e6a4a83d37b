using UnityEngine;
using System.Collections.Generic;

/// @ingroup GUI
/// @brief Animated 2D Toggle Sprite Button. Interactable through mouse and touch screen.
///
/// Animated 2D Sprite Button. Interactable through mouse and touch screen.
/// 
/// @note WARNING THIS STILL IN DEVELOPMENT
[AddComponentMenu("Bravo/GUI/ToggleButton")]
[RequireComponent(typeof(exSprite))]
public class ToggleButton : MonoBehaviour, IToucheable {
	
	/// @brief Spirite names for button states
	public List<string> buttonStates;

	/// @brief Sound to play when the user touch the button.
	public AudioClip buttonClickSound;

	/// @brief Current button State.
	private int currentStateIndex;
	
	private exSprite cachedSprite;

	/// @brief Touch event controlled by a delegate.
	public delegate void TouchHandler(DeviceInput _touchInfo);
	
	/// @brief OnTouch event.
	public event TouchHandler onTouch;
	
	/// <summary>
	/// setState also calls Initialize, so it works even if it runs before Awake.
	/// </summary>
	void Awake() {
		Initialize();
	}

	void Initialize() {
		if(cachedSprite == null) {
			cachedSprite = gameObject.GetComponent<exSprite>();
		}
	}
	
	void Start() {
	}

	/// @brief Set the sprite button state.
	/// 
	/// @param state New state. 
	public void setState(string _state) {
		// An unknown name gives -1, which setState(int) rejects with a warning.
		int index = buttonStates.IndexOf(_state);
		setState(index);
	}

	/// @brief Set the sprite button state.
	/// 
	/// @param state New state. 
	public void setState(int _stateIndex) {
		
		// Valid indices run from 0 to Count - 1. Anything else leaves the state unchanged.
		if(_stateIndex < buttonStates.Count && _stateIndex >= 0) {
			Initialize();
			int spriteIndex = cachedSprite.atlas.GetIndexByName(buttonStates[_stateIndex]);			
			
			if(spriteIndex!=-1) {
				cachedSprite.SetSprite(cachedSprite.atlas,spriteIndex);				
				currentStateIndex = _stateIndex;
			} else {
				Logger.LogWarning("ToggleButton.setState(" + _stateIndex + "): not defined index for sprite name " + buttonStates[_stateIndex] + ".");
			}
		} else {
			Logger.LogWarning("ToggleButton.setState(" + _stateIndex + "): out of defined States.");
		}
	}
	
	/// @brief Get current state
	///
	/// @return The current state.
	public string getCurrentState() {
		// currentStateIndex starts at 0, so this returns the first name until a state is set. An
		// empty list makes the indexer throw.
		return buttonStates[currentStateIndex];
	}
		
	/// @brief Player touch down the button.
	///
	/// @param _touchInfo Detailed Current Device Input.
	public void TouchDownAction(DeviceInput _touchInfo) {	
		// Touch down and cancel only log; the state changes only on touch up.
		Logger.Log("ToggleButton.TouchDownAction()");
	}

	/// @brief Player touch up the button.
	///
	/// @param _touchInfo Detailed Current Device Input.
	public void TouchUpAction(DeviceInput _touchInfo) {
		Debug.Log(currentStateIndex);
		// The index is advanced here directly, so it moves on even when setState cannot find the
		// sprite.
		currentStateIndex++;
		// The index wraps around: with 3 states it goes 0, 1, 2, 0.
		if(currentStateIndex >= buttonStates.Count) {
			currentStateIndex = 0;
		}
		setState(currentStateIndex);
		
		// Sound and listeners run after the change, so listeners get the new state from
		// getCurrentState.
		SoundManager.Instance.Play2DSound(buttonClickSound);
		
		if (onTouch != null) {
			onTouch(_touchInfo);
		}
		
		Logger.Log("ToggleButton.TouchUpAction()");
	}

	/// @brief Player touch up outside the button.
	///
	/// @param _touchInfo Detailed Current Device Input.	
	public void TouchCancelledAction(DeviceInput _touchInfo) {
		Logger.Log("ToggleButton.TouchCancelledAction()");
	}
}
