using UnityEngine;

public class QualityManager : MonoBehaviour {

    /// <summary>
    /// Quality levels only gate which image effects are on and the anti-aliasing sample count.
    /// </summary>
    private enum Quality { Low, Medium, High }

    #region Properties

    // Current quality
    private Quality currentQuality;
    // Current decals state (enabled/disabled)
    private bool decalsEnabled;

    // Store script references
    private MobileBloom bloom;
    private ColoredNoise noise;

    // Access to wheter decals are active
    public bool DecalsEnabled {
        get {
            return decalsEnabled;
        }
    }   

    #endregion


    #region Unity Methods

    void Awake () {
        // Store singleton ref
        Blackboard.qualityManager = this;

        // Cache script references
        if ( !bloom ) bloom = GetComponent<MobileBloom>();
        if ( !noise ) noise = GetComponent<ColoredNoise>();

        // Initial quality setup
        DetectQuality();
        ApplyAndSetQuality( currentQuality );
    }

    void OnDisable() {
        // Nullify singleton ref
        Blackboard.qualityManager = null;
    }

    #endregion


    #region Utility methods

    // Check device and determine starting settings
	void DetectQuality(){
        // Android devices
        if ( Application.platform == RuntimePlatform.Android ) {
            currentQuality = Quality.Medium;
            decalsEnabled = true;

            return;
        }

        // iPhone 4 / iPod Touch 4 / iPad 1
        if ( iPhoneSettings.generation == iPhoneGeneration.iPhone4 ||
             iPhoneSettings.generation == iPhoneGeneration.iPodTouch4Gen ||
             iPhoneSettings.generation == iPhoneGeneration.iPad1Gen ) {
            currentQuality = Quality.Low;
            decalsEnabled = true;

            return;
        }

        // iPad 2
        if ( iPhoneSettings.generation == iPhoneGeneration.iPad2Gen ) {
            currentQuality = Quality.High;
            decalsEnabled = true;

            return;
        }

        // iPhone 3Gs / iPod Touch 3
        if ( iPhoneSettings.generation == iPhoneGeneration.iPhone3GS ||
             iPhoneSettings.generation == iPhoneGeneration.iPodTouch3Gen 
             ) {
            currentQuality = Quality.Medium;
            decalsEnabled = false;

            return;
        }

        // Any iOS generation not listed above, including newer ones, falls through to High.
        currentQuality = Quality.High;
        decalsEnabled = true;

	}

    // Applies the quality changes AND sets the current quality value
    void ApplyAndSetQuality( Quality newQuality ) {
        // Update the current quality value
        currentQuality = newQuality;
        
        // Change settings depending on new quality
        switch ( currentQuality ) {
            case Quality.Low:
                // Disable all effects
                EnableFx( bloom, false );
                EnableFx( noise, false );
                
                QualitySettings.antiAliasing = 0;

                break;
            case Quality.Medium:
                // Enable all effects except noise
                EnableFx( bloom, true );
                EnableFx( noise, false );
                
                QualitySettings.antiAliasing = 0;
                
                break;
            // Four anti-aliasing samples are used only at High.
            case Quality.High:
                // Enable all effects
                EnableFx( bloom, true );
                EnableFx( noise, true );

                QualitySettings.antiAliasing = 4;

                break;
        }
    }

    // Enables and disables the given image effect
    void EnableFx( MonoBehaviour fx, bool enable ) {
        // Validate the object exists
        if ( fx ) {
            // Enable / disable
            fx.enabled = enable;
        }
    }

    #endregion

}
