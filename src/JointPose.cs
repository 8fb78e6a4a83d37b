/*
 * Base record of a joint's owner, anchor, position, rotation, connected body, axis and break
 * limits; each subclass constructor replaces poseType with its own tag.
 */
using UnityEngine;

public class JointPose {
	public enum ePoseType {JointPose, CharacterJointPose, FixedJointPose, HingeJointPose};
	public ePoseType poseType;

	//JointPose
	public Transform owner;
	public Vector3 anchor;
	public Vector3 position;
	public Quaternion rotation;
	public Rigidbody connectedBody;

	public Vector3 axis;

	// Joint Generals
	public float breakForce;
	public float breakTorque;

	public JointPose() {poseType = ePoseType.JointPose;}

}
