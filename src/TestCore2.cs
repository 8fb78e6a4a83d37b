/*
 * Sets up a test scene. Awake turns on input through the main camera, loads English text and logs
 * one message at each level; touching the button loads the CoreTest scene.
 */
using UnityEngine;

public class TestCore2 : MonoBehaviour
{
	public SpriteButton 	button;
	
	public TestCore2()
	{
	}

	public void Awake()
	{
		InputManager.Instance.ignoreInput		= false;
		InputManager.Instance.inputCamera		= Camera.mainCamera;

		LocalizationManager.getInstance().LoadLanguage( SystemLanguage.English );
		
		// LOGGER
		Logger.Log("MENSAJE DE LOG");
		Logger.LogWarning("MENSAJE DE WARNING");
		Logger.LogError("MENSAJE DE ERROR");
	}
	
	public void OnEnable()
	{
		// Subscribed in OnEnable and removed in OnDisable, so a disabled component gets no
		// touches.
		button.onTouch += this.onBottomButtonTouch;
	}

	public void OnDisable()
	{
		button.onTouch -= this.onBottomButtonTouch;
	}

	public void onBottomButtonTouch( DeviceInput _touchInfo )
	{
		LoadingScene.loadScene( "CoreTest" );
	}
}
