/*
 * Plays a lightning effect as a coroutine. A HUD overlay flashes, each beam turns on with a white
 * skybox tint and a random thunder clip, its child segments appear one by one, and then everything
 * is hidden in timed steps. Awake must run first so the original skybox tint can be restored.
 */
using System;
using System.Collections;
using UnityEngine;

public class Thunder : MonoBehaviour 
{
	public GameObject[] 	beams;
	public AudioClip[]		thunderClips;
	public GameObject		hudThunder;

	private Color			originalSkyboxColor;
	
	public Thunder()
	{
	}
	
	public void Awake()
	{
		originalSkyboxColor = RenderSettings.skybox.GetColor( "_Tint" );
	}
	
	public void launchThunder()
	{
		StartCoroutine( launchThunderCoroutine() );
	}
	
	private IEnumerator launchThunderCoroutine()
	{		
		// Delay between segment steps: a beam with 3 children takes 0.18 s to appear and 0.24 s to
		// vanish, counting the final wait.
		float time = 0.06f;

		hudThunder.renderer.enabled = true;
		iTween.FadeTo(	hudThunder, 
						iTween.Hash(	"alpha",0.5f, 
										"time",.2f ) );
		// The second fade waits 0.2 s for the first to finish, giving a 0.4 s flash up to half
		// opacity and back.
		iTween.FadeTo(	hudThunder, 
						iTween.Hash(	"alpha",0f, 
										"time",.2f, 
										"delay", 0.2f		) );

		
		foreach( GameObject beam in beams )
		{
			beam.active = true;
			
			RenderSettings.skybox.SetColor( "_Tint", Color.white );
			// A sound plays once per beam; with no clips, the effect runs without sound.
			if( thunderClips.Length > 0 )
			{
				SoundManager.Instance.Play2DSound( thunderClips[ UnityEngine.Random.Range( 0, thunderClips.Length ) ] );
			}
						
			for( int i = 0; i < beam.transform.GetChildCount(); ++i )
			{
				yield return new WaitForSeconds( time );
				beam.transform.GetChild( i ).gameObject.active = true;
			}
		}

		RenderSettings.skybox.SetColor( "_Tint", originalSkyboxColor );
		
		foreach( GameObject beam in beams )
		{
			for( int i = 0; i < beam.transform.GetChildCount(); ++i )
			{
				yield return new WaitForSeconds( time );
				beam.transform.GetChild( i ).gameObject.active = false;
			}
			
			yield return new WaitForSeconds( time );
			
			beam.active = false;
		}
		
		hudThunder.renderer.enabled = false;
		
	}
}
