using UnityEngine;

/// @ingroup GUI
/// @brief Animated 2D Sprite Button. Interactable through mouse and touch screen.
///
/// Animated 2D Sprite Button. Interactable through mouse and touch screen.
/// 
/// @note WARNING THIS STILL IN DEVELOPMENT
[AddComponentMenu("Bravo/GUI/SpriteButton")]
[RequireComponent(typeof(exSprite))]
public class SpriteButton : MonoBehaviour, IToucheable {
	
	/// @brief Button States
	public enum ButtonState {
		normal,
		hover,
		click
	};
	
	/// @brief Button normal sprite name.
	public string buttonNormalName = string.Empty;
	/// @brief Button hover sprite name.
	public string buttonHoverName = string.Empty;
	/// @brief Button click sprite name.
	public string buttonClickName = string.Empty;

	/// @brief Sound to play when the user touch the button.
	public AudioClip buttonClickSound;

	/// @brief Current button State.
	private ButtonState currentState;
	
	private exSprite cachedSprite;

	/// @brief Touch event controlled by a delegate.
	public delegate void TouchHandler(DeviceInput _touchInfo);
	
	/// @brief OnTouch event.
	public event TouchHandler onTouch;
	
	/// <summary>
	/// setState reads cachedSprite, so it must not be called before Start has run.
	/// </summary>
	void Start() {
		// Only the state is recorded here; the sprite the exSprite starts with is left as it is.
		currentState = ButtonState.normal;
				
		cachedSprite = gameObject.GetComponent<exSprite>();
	}

	/// @brief Set the sprite button state.
	/// 
	/// @param state New state. 
	public void setState(ButtonState _state) {
		
		string newSprite = string.Empty;
		
		switch(_state) {
			case ButtonState.normal:
				newSprite = buttonNormalName;
				break;
			case ButtonState.hover:
				newSprite = buttonHoverName;
				break;
			case ButtonState.click:
				newSprite = buttonClickName;
				break;
		}

		// If the state has no sprite name, the sprite and currentState stay as they were and the
		// call is only logged.
		if(newSprite!= string.Empty) {
			int spriteIndex = cachedSprite.atlas.GetIndexByName(newSprite);
			// -1 means the atlas has no sprite by that name. currentState then keeps the last
			// state that was actually shown.
			if(spriteIndex!=-1) {
				cachedSprite.SetSprite(cachedSprite.atlas,spriteIndex);				
				currentState = _state;
			} else {
				Logger.Log("SpriteButton.setState(" + _state + "): not defined index for sprite name " + newSprite + ".");
			}
		} else {
			Logger.Log("SpriteButton.setState(" + _state + "): not defined State.");
		}
	}
	
	/// @brief Get current state
	///
	/// @return The current state.
	public ButtonState getState() {
		return currentState;
	}
		
	/// @brief Player touch down the button.
	///
	/// @param _touchInfo Detailed Current Device Input.
	public void TouchDownAction(DeviceInput _touchInfo) {	
		setState(ButtonState.click);
	}

	/// @brief Player touch up the button.
	///
	/// @param _touchInfo Detailed Current Device Input.
	public void TouchUpAction(DeviceInput _touchInfo) {
		// The sprite is reset before the sound plays and before listeners run, so listeners
		// already see the normal state.
		setState(ButtonState.normal);
		
		SoundManager.Instance.Play2DSound(buttonClickSound);
		
		if (onTouch != null) {
			onTouch(_touchInfo);
		}
	}

	/// @brief Player touch up outside the button.
	///
	/// @param _touchInfo Detailed Current Device Input.	
	public void TouchCancelledAction(DeviceInput _touchInfo) {
		// A cancelled touch restores the sprite with no sound and no onTouch.
		setState(ButtonState.normal);
	}
}
