/*
 * An inclusive float range check that logs an error and returns false when the value is outside.
 */
using UnityEngine;

public static class Validators {

    public static bool validRange( float min, float max, float val ) {
        // NaN compares false both ways, so it passes.
        if ( val < min || val > max ) {
            Debug.LogError ( "The value: " + val + " must be a valid float between " + min + " and " + max );
            return false;
        }
        return true;
    }

}
