/*
 * Static helpers for stepping one float toward another, clamping, turning a rotation matrix into a
 * quaternion and measuring the angle between two vectors in degrees.
 */
using UnityEngine;

public class BravoMaths {

  /// <summary>
  /// Moves x0 toward x1 by a fixed step and snaps to x1 once closer than the step. With x0=0, x1=5,
  /// incr=2 it returns 2; with x0=4.5 it returns 5.
  /// </summary>
  public static float NearValue(float x0, float x1, float incr)
  {
    if (Mathf.Abs(x1 - x0) < incr)
    {
      return x1;
    } 
    else
    {
      if (x1 > x0)
      {
        return x0 + incr;
      }
      else
      {
        return x0 - incr;
      }
    }
  }
 
  /// <summary>
  /// The step is the remaining distance times k*time, so each call covers that fraction of the gap.
  /// With distance 10 and k*time=0.1 the step is 1. It snaps to x1 only when k*time exceeds 1.
  /// </summary>
  public static float NearValueElastic(float x0, float x1, float k, float time)
  {
    float incr = Mathf.Abs (x1 - x0) * k * time;
	
    if (Mathf.Abs(x1 - x0) < incr)
    {
      return x1;
    } 
    else
    {
      if (x1 > x0)
      {
        return x0 + incr;
      }
      else
      {
        return x0 - incr;
      }
    }
  }

  /// <summary>
  /// Arguments go min, value, max, unlike Mathf.Clamp.
  /// </summary>
  public static float Clamp(float minValue, float value, float maxValue)
  {
    if(value < minValue)
    {
      value = minValue;
    }
    if (value > maxValue)
    {
      value = maxValue;
    }

    return value;
  }

  public static Quaternion QuaternionFromMatrix(Matrix4x4 m) 
  {
    // Adapted from: http://www.euclideanspace.com/maths/geometry/rotations/conversions/matrixToQuaternion/index.htm
    Quaternion q;
    q = new Quaternion();

    q.w = Mathf.Sqrt( Mathf.Max( 0, 1 + m[0,0] + m[1,1] + m[2,2] ) ) / 2; 
    q.x = Mathf.Sqrt( Mathf.Max( 0, 1 + m[0,0] - m[1,1] - m[2,2] ) ) / 2; 
    q.y = Mathf.Sqrt( Mathf.Max( 0, 1 - m[0,0] + m[1,1] - m[2,2] ) ) / 2; 
    q.z = Mathf.Sqrt( Mathf.Max( 0, 1 - m[0,0] - m[1,1] + m[2,2] ) ) / 2; 
    q.x *= Mathf.Sign( q.x * ( m[2,1] - m[1,2] ) );
    q.y *= Mathf.Sign( q.y * ( m[0,2] - m[2,0] ) );
    q.z *= Mathf.Sign( q.z * ( m[1,0] - m[0,1] ) );

    return q;
  }

  public static float GetAngle(Vector3 ang0, Vector3 ang1)
  {
    // The dot product is clamped to [-1,1] so that Acos never gets a value outside its domain. The
    // result is the true angle only for unit-length inputs, because the dot product is not
    // normalized here.
    return (Mathf.Acos(Clamp(-1.0f, Vector3.Dot(ang0, ang1), 1.0f)) * 180 / Mathf.PI);
  }

}
