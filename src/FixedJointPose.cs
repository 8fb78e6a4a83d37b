/*
 * Adds no fields to JointPose and only sets poseType to FixedJointPose.
 */
using UnityEngine;

public class FixedJointPose : JointPose 
{
	public FixedJointPose() : base() { poseType = ePoseType.FixedJointPose;}

}
