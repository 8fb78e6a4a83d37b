/*
 * Extends JointPose with a swing axis and twist and swing limits, tagged CharacterJointPose.
 */
using UnityEngine;

public class CharacterJointPose : JointPose {

	public Vector3 swingAxis;

	public float lowTwistLimit;
	public float highTwistLimit;
	public float swing1Limit;
	public float swing2Limit;

	public CharacterJointPose() : base() { poseType = ePoseType.CharacterJointPose; }
}
