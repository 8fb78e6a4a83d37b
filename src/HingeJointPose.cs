/*
 * Extends JointPose with hinge limits and a flag, tagged HingeJointPose.
 */
using UnityEngine;

public class HingeJointPose : JointPose 
{
	public JointLimits limits;
	public bool useLimits;
	public HingeJointPose() : base() { poseType = ePoseType.HingeJointPose;}


}
