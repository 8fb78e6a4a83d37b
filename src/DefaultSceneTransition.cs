/*
 * Fades a set of objects in and out around a scene load and places a character and a loading label
 * for it. OnEnter moves the icons first, then fades every object in transitionObjects to full
 * alpha over 0.5 s. OnExit fades them to zero over 0.8 s and hides the loading text at once. Each
 * tween calls back into this component, which raises the base class's finished events.
 */
using UnityEngine;

public class DefaultSceneTransition : SceneTransition
{
	public GameObject[] 	transitionObjects;
	public exSpriteFont		loadingText;
	public GameObject 		zombie;
	public Transform 		androidPosition;
	
	public override void OnEnter()
	{
		fitIconsForAndroid();
		
		foreach( GameObject go in transitionObjects )
		{
			// Each object gets its own tween with its own oncomplete, so onEnterFinished fires
			// once per object, not once per transition, and never fires when the array is empty.
			iTween.FadeTo( go, iTween.Hash(	"alpha", 1f,
											"delay", 0.01f, 
											"time", .5f, 
											"easetype", iTween.EaseType.linear, 
											"oncompletetarget", gameObject, 
											"oncomplete", "OnEnterCallback") );
		}
	}
	
	private void OnEnterCallback()
	{
		OnEnterFinished();
	}
	
	public override void OnExit()
	{
		foreach( GameObject go in transitionObjects )
		{
			iTween.FadeTo( go, iTween.Hash(	"alpha", 0f,
											"time", .8f, 
											"delay", 0.01f, 
											"easetype", iTween.EaseType.linear, 
											"oncompletetarget", gameObject, 
											"oncomplete", "OnExitCallback" ) );
		}
		
		loadingText.gameObject.active = false;
	}
	
	private void OnExitCallback()
	{
		OnExitFinished();
	}
	
	/// <summary>
	/// Moves the character and the loading text right by a group offset and down by an offset, both
	/// chosen from purchase state and screen aspect ratio. Example: in the editor at aspect 2/3,
	/// the group offset is 0+0 and the offset is 3+0, so both move 3 units down.
	/// </summary>
	public void fitButtonsToScreen()
	{
		float paidGroupOffset = 0;
		float paidOffset = 0;
		
		if( Application.isEditor || Blackboard.gameState.HasPurchasedGame )
		{
			paidGroupOffset = 0;
			paidOffset = 3;
		}
		
		float ar = (1.0f * Screen.width/ Screen.height);
		float groupOffset;
		float offset;
		
		if( ar == 768/1024f )
		{
			groupOffset = 1;
			offset = 0;
		}
		else if( Mathf.Approximately ( ar , 2.0f/3.0f ) )
		{
			groupOffset = 0;
			offset = 0;
		}
		else
		{
			groupOffset = 1;
			offset = 0;
		}
		
		float groupCoordinateOffset = paidGroupOffset + groupOffset;
		float coordinateOffset = paidOffset + offset;
		
		zombie.transform.position = new Vector3( zombie.transform.position.x + groupCoordinateOffset,
														zombie.transform.position.y - coordinateOffset,
														zombie.transform.position.z );
		
		loadingText.transform.position = new Vector3( 	loadingText.transform.position.x + groupCoordinateOffset,
														loadingText.transform.position.y - coordinateOffset,
														loadingText.transform.position.z );
	}
	
	public void fitIconsForAndroid()
	{
		// Both icons are placed on the anchor, then the text is moved 4 units down and 0.5 to the
		// right of it.
		zombie.transform.position  = androidPosition.position;
		loadingText.transform.position = androidPosition.position;
		loadingText.transform.position = loadingText.transform.position  + (Vector3.down*4);
		loadingText.transform.position = loadingText.transform.position + (Vector3.right * 0.5f);
	}
}
