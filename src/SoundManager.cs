using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

    #region Properties

    // Collection of existing audio sources mapped by init time
    private List<AudioSource> audioSources;

    // Our our initial singletun instance reference
    private static SoundManager instance;

    // Max number of audio sources
    private readonly int maxAudioSources = 10;

    // Current volume - not in use
    private float volume = 1.0f;

    // Singleton style getter
    public static SoundManager Instance {
        get {
            if ( instance == null ) {
                // auto create the instance
                instance = new GameObject( "SoundManager" ).AddComponent<SoundManager>();
            }
            return instance;
        }
    }

    #endregion

    #region Unity Methods

    public void OnApplicationQuit() {
        // Necessary to be called - when calling in to play music from external
        // and before MusicManager has initialized - null reference exceptions.
        instance = null;
    }

    private void Awake()
    {
        // A fixed pool of ten sources; at most ten sounds play at once, and any extra ones take
        // over a playing source.
        this.audioSources = new List<AudioSource>( this.maxAudioSources );

        // Create the audio sources
        for ( int i = 0; i < this.maxAudioSources; i++ )
        {
            GameObject child = new GameObject( "AudioSource" + i );
            child.transform.parent = transform;
            AudioSource source = child.AddComponent( typeof( AudioSource ) ) as AudioSource;
            this.audioSources.Add( source );
        }

        DontDestroyOnLoad( gameObject );
    }

    #endregion


    #region Public Methods

    public void Play2DSound( AudioClip clip ) {
        Play2DSound( clip, 1, 0 );
    }

    // Play with delay
    public void Play2DSound( AudioClip clip, float pitch, float delay ) {
        // A volume of -1 means "no local volume", so only the base volume is used.
        Play2DSound( clip, pitch, delay, -1 );
    }
    // Play with delay and volume
    public void Play2DSound( AudioClip clip, float pitch, float delay, float newVolume ) {
        StartCoroutine( this.PlaySound( clip, pitch, delay, newVolume, null ) );
    }
    // Play with delay in 3D
    public void Play3DSound( AudioClip clip, AudioSource source ) {
        // A null source only logs an error; the sound then falls back to a pooled 2D source in
        // PlaySound.
        if ( source == null ) {
            Debug.LogError ( "An AudioSource is needed if you want to play a sound localized in 3D space or have a own AudioSource to avoid sound overlapping" );
        }
        
        Play3DSound( clip, 1, 0, source);
    }
    // Play with delay in 3D
    public void Play3DSound( AudioClip clip, float pitch, float delay, AudioSource source ) {
        Play3DSound( clip, pitch, delay, -1, source );
    }
    // Play with delay and volume in 3D
    public void Play3DSound( AudioClip clip, float pitch, float delay, float newVolume, AudioSource source ) {
        StartCoroutine( this.PlaySound( clip, pitch, delay, newVolume, source ) );
    }
    
    // Change volume
    public void setVolume( float newVolume ) {
        if ( Validators.validRange( 0f, 1f, newVolume ) ) {
            // Apply to all audio sources
            foreach ( AudioSource item in this.audioSources ) {
                // Changes apply only to pooled sources; sources passed in by the caller get the
                // base volume when they next play.
                item.volume = newVolume;
            }
            // Set base volume
            this.volume = newVolume;
        }
    }

    // Free memory - not in use - call when moving level
    public void freeResources() {
        foreach ( AudioSource item in this.audioSources ) {
            item.clip = null;
        }    
    }

    #endregion


    #region Utility Methods

    // Play with delay
    private IEnumerator PlaySound( AudioClip clip, float pitch, float delay, float newVolume, AudioSource audioSource ) {
        // Pause the thread for [delay]
        yield return new WaitForSeconds ( delay );

        // Internal function used to play the sounds
        AudioSource tempAudioSource = audioSource;
        if ( tempAudioSource == null ) {
            tempAudioSource = this.getAudioSource();
            // Main Sound
            tempAudioSource.clip = clip;
            tempAudioSource.pitch = pitch;
            tempAudioSource.volume = this.volume;
        } else {
            tempAudioSource.clip = clip;
            tempAudioSource.pitch = pitch;
            tempAudioSource.volume = this.volume;
        }

        // Set Local Volume
        if ( newVolume != -1 ) {
            tempAudioSource.volume = newVolume * this.volume;
        }
        tempAudioSource.Play();
    }

    private AudioSource getAudioSource() {
        // The audioSource to return
        AudioSource tempSource = null;

        // Iterate over all the local audio sources and check
        // which is currently free ( sorted by last init time so if there are not sources
        // free we get back the the source less recently used )        
        foreach ( AudioSource item in this.audioSources ) {
            // If it is not currently playing save its reference
            // and break the iteration ( so returned source has
            // the minor "initiated date" )
            if ( !item.isPlaying ) {
                tempSource = item;
                break;
            }
        }

        // If we found a free source
        if ( tempSource != null ) {
            // "Update" the source in the collection by last use time,
            // so the next time we search for one it gets the less
            // recently used ..
            this.audioSources.Remove ( tempSource );
            this.audioSources.Insert ( 0, tempSource );

        } else { //If there were not sources free 
            // Get the last source used ( so gets the source to be reused less
            // recently used )
            tempSource = this.audioSources[this.audioSources.Count - 1];
        }

        return tempSource;
    }

    #endregion

}
