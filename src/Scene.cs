using UnityEngine;

public class Scene : MonoBehaviour
{	
	public AudioClip[] playList;
	
	/// <summary>
	/// The playlist is filled and started only while it is empty, so later scenes keep the current
	/// music. The save is loaded before its volume flags are read.
	/// </summary>
	protected void Awake()
	{
		// MUSIC
		if ( MusicManager.Instance.playList.Count == 0 )
		{
			MusicManager.Instance.playList.AddRange( playList );
			MusicManager.Instance.playMusic( false );
		}

		// LOAD FROM SAVE
		Blackboard.LoadGame();
		
		//SET MUSIC AND SFX VOLUME BY USING SAVE
		if( !Blackboard.gameState.MusicOn )
		{
			MusicManager.Instance.setVolume( 0.0f );
		}
		
		if( !Blackboard.gameState.SoundOn )
		{
			SoundManager.Instance.setVolume( 0.0f );
		}
	}

	/// <summary>
	/// Saves when the app pauses, as the system may end it while paused, and never in the editor.
	/// </summary>
	protected void OnApplicationPause( bool paused )
	{
		if( paused && !Application.isEditor )
		{
			Blackboard.SaveGame();
		}
	}

	protected void OnApplicationQuit()
	{
		Blackboard.SaveGame();
	}
}
