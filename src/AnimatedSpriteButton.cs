/*
 * Drives a button's sprite animation from touch input. Each touch callback maps to a state,
 * setState plays the clip named for that state on the required exSpriteAnimation, and a full touch
 * (down then up) raises onTouch. Start caches the animation component, so it must run before any
 * touch callback.
 */
using UnityEngine;

[AddComponentMenu("Bravo/GUI/AnimatedSpriteButton")]
[RequireComponent( typeof( exSpriteAnimation ) )]
public class AnimatedSpriteButton : MonoBehaviour, IToucheable
{
    public	string			buttonNormalName	= string.Empty;
    public	string			buttonHoverName		= string.Empty;
    public	string			buttonClickName		= string.Empty;
	
    public	AudioClip		buttonClickSound;
	
    public	enum 			ButtonState											{ normal, hover, click }

	public	delegate void 	TouchHandler( DeviceInput _touchInfo );
	public	event 			TouchHandler onTouch;
	
	/// <summary>
	/// Holds the last state whose clip was actually played.
	/// </summary>
	private	AnimatedSpriteButton.ButtonState	currentState;
	private	exSpriteAnimation					cachedAnimation;
    private void Start()
    {
		currentState = AnimatedSpriteButton.ButtonState.normal;
		cachedAnimation = gameObject.GetComponent<exSpriteAnimation>();
    }

    public void setState( AnimatedSpriteButton.ButtonState _state )
    {
		string newState = string.Empty;
        switch( _state )
        {
            case AnimatedSpriteButton.ButtonState.normal:
			{
				newState = this.buttonNormalName;
				break;
			}
            case AnimatedSpriteButton.ButtonState.hover:
			{
				newState = this.buttonHoverName;
				break;
			}
            case AnimatedSpriteButton.ButtonState.click:
			{
				newState = this.buttonClickName;
				break;
			}
        }

        // An empty name means no clip is set for that state, so nothing plays, currentState keeps
        // its old value and a log line is written.
        if( newState != string.Empty )
        {
			cachedAnimation.Play( newState );
            currentState = _state;
        }
        else
        {
            Logger.Log("AnimatedSpriteButton.setState(" + _state + "): not defined State.");
        }            
    }

    public AnimatedSpriteButton.ButtonState getState() 
    {
		return currentState;
	}

    public void OnActivate()
    {
        setState(ButtonState.normal);
    }

    public void OnDeactivate()
    {
		// Stops playback but leaves currentState as it was.
		cachedAnimation.Stop();
    }

    public void TouchDownAction(DeviceInput _touchInfo)
    {
        setState(ButtonState.click);
    }

    public void TouchUpAction(DeviceInput _touchInfo)
    {
        setState(ButtonState.normal);

        // The state is reset to normal before listeners run, so a handler that calls getState sees
        // normal.
        if (onTouch != null)
        {
			onTouch( _touchInfo );
        }
    }

    public void TouchCancelledAction(DeviceInput _touchInfo)
    {
        // A cancelled touch goes back to normal without raising onTouch.
        setState(ButtonState.normal);
    }
}
