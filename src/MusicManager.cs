using System;
using UnityEngine;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour
{
    // List of sounds to be played randomly
    public List<AudioClip> playList;


    #region Properties

    [HideInInspector]
    public AudioSource audioSource;

    // Base volume
    private float volume = 1.0f;

    // Our our initial singletun instance reference
    private static MusicManager instance;

    private AudioClip actualSong;

    // Singleton style getter
    public static MusicManager Instance
    {
        get
        {
            // Creating the object lazily means Awake runs in AddComponent, so instance and
            // audioSource are both set before the return.
            if ( instance == null )
            {
                // auto create the instance
                instance = new GameObject( "MusicManager" ).AddComponent<MusicManager>();
            }
            return instance;
        }
    }

    #endregion


    #region Unity Methods

    public void OnApplicationQuit()
    {
        // Necessary to be called - when calling in to play music from external
        // and before MusicManager has initialized - null reference exceptions.
        instance = null;
    }

    public void Awake()
    {
        // The list is replaced in Awake, so clips assigned in the Inspector are dropped; songs
        // have to be added from code.
        playList = new List<AudioClip>();

        instance = GetComponent<MusicManager>();
        GameObject child = new GameObject( "MusicAudioSource" );
        child.transform.parent = transform;
        audioSource = child.AddComponent( typeof( AudioSource ) ) as AudioSource;
        
        DontDestroyOnLoad( gameObject );
    }
    
    
    private void Update()
    {
        // Play a random song if there are songs in the play list and the current music has finished
        if ( audioSource.clip != null && audioSource.isPlaying == false )
        {
            AudioClip newSong = null;
            // We have more than one clip to play, we must play a new song
            if ( playList.Count > 1 )
            {
                // Play a random song, but not the already playing one
                do
                {
                    newSong = playList[UnityEngine.Random.Range( 0, playList.Count )];
                } 
                while ( newSong == audioSource.clip && playList.Exists( song => song != audioSource.clip ) );
            }
            // Ther is only one song already play that song again
            else if ( playList.Count == 1 )
            {
                newSong = playList[0];
            }
            
            // Play the new song
            if ( newSong != null ) playMusic( newSong, true );
        }
    }
    
    #endregion


    // Public Change Volume Request
    public void setVolume( float newVolume )
    {
        if ( Validators.validRange( 0f, 1f, newVolume ) )
        {
            // Set the audio source volume
            this.audioSource.volume = newVolume;
            // Set base volume
            this.volume = newVolume;
        }
    }

    // Public function for playing a random song over the playList
    public void playMusic( bool stopCurrent )
    {
        if ( playList.Count > 0 )
        {
            playMusic( playList[UnityEngine.Random.Range( 0, playList.Count )], stopCurrent );
        } 
        else
        {
            Debug.LogError( "You are triying yo play a random song, but no songs are added to scene Play List" );
        }
    }

    // Public Play Song Request - without fade time
    public void playMusic( AudioClip music, bool stopCurrent )
    {
        playMusic( music, stopCurrent, 0 );
    }

    // Main play song function - with fade time
    public void playMusic( AudioClip music, bool stopCurrent, float fadeTime )
    {
        StartCoroutine( this.playSongCoroutine( music, stopCurrent, fadeTime ) );
    }

    // Internal coroutine for playing music - with fade time
    private System.Collections.IEnumerator playSongCoroutine( AudioClip music, bool stopCurrent, float fadeTime )
    {
        // Currently not playing any song, play the given song
        if ( audioSource.clip == null )
        {
            audioSource.clip = music;
            audioSource.Play();
        } 
        // There is a song playing on the audioSource, stop it depending of the stopCurrent parameter
        else if ( stopCurrent )
        {
            // Stop any animation on the audioSource
            iTween.Stop( gameObject );

            // if we received fadeTime stop the audioSource
            if ( fadeTime > 0 )
            {
                // Half the fade time is spent fading out and half waiting; the fade-in then takes
                // the full fadeTime.
                this.stopMusic( fadeTime/2 );
                yield return new WaitForSeconds( fadeTime/2 );
            }
            
            this.audioSource.clip = music;
            this.audioSource.Play();

            // Fade in audio
            if ( fadeTime > 0 )iTween.ValueTo( gameObject, iTween.Hash( "from", 0f, "to", 1f, "time", fadeTime, "onupdatetarget", gameObject, "onupdate", "updateVolume" ) );
        }
        
        // Wait until next frame
        yield return new WaitForSeconds( 0 );
    }
    
    // Stops current music
    public void stopMusic( float fadeTime )
    {
        iTween.ValueTo( gameObject, iTween.Hash( "from", this.audioSource.volume, "to", 0f, "time", fadeTime, "onupdatetarget", gameObject, "onupdate", "updateVolume" ) );
    }
    
    // Fade animation function for music
    public void updateVolume( float volume )
    {
        // The fade value scales the base volume, so a fade to 1 with base 0.5 ends at 0.5.
        this.audioSource.volume = this.volume * volume;
    }

    // Free memory - not in use - call when moving level
    public void freeResources()
    {
        playList.Clear();
    }
}
