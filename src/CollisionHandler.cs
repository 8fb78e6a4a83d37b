/*
 * Sits on each ragdoll part and passes collisions and joint breaks to event subscribers. It also
 * controls the break thresholds of the part's joint, so that ripping the body apart can be
 * switched off for a while. Awake takes the original force and torque from the first FixedJoint
 * or, when there is none, from the ragdoll controller. setRipBody(false) and setRipBody(true)
 * calls nest through a counter.
 */
using UnityEngine;

public class CollisionHandler : MonoBehaviour
{

	public delegate void onCollisionEnter( GameObject go, Collision collision );
	public event onCollisionEnter listener;

	public delegate void onJointBreak( GameObject go1, GameObject go2 );
	public event onJointBreak jointBreakListener;

	private bool hasJoint = false;

	private float originalRipJointForce;
	private float originalRipJointTorque;

	private RagdollController ragdollController;

	private int ripBodyDisabledCount = 0;

    void Awake()
    {
        // Unity removes a joint when it breaks, so recording at Awake whether one existed lets
        // hasBrokenJoint tell "broken" from "never had one".
        hasJoint = gameObject.GetComponent<Joint>() != null;
		FixedJoint[] ripJoints = transform.GetComponents<FixedJoint>();
		if ( ripJoints != null && ripJoints.Length > 0 )
		{
			originalRipJointForce = ripJoints[ 0 ].breakForce;
			originalRipJointTorque = ripJoints[ 0 ].breakTorque;
		}
		else
		{
			ragdollController = Blackboard.playingState.getRagdollController();
			ragdollController.setRipJointForces( gameObject, ref originalRipJointForce, ref originalRipJointTorque );
		}
		resetRipForces();
    }

	/// <summary>
	/// A FixedJoint takes precedence over a CharacterJoint. Resetting also clears the nesting
	/// counter, so any pending disables are dropped.
	/// </summary>
	public void resetRipForces()
	{
		Joint joint = null;

		joint = gameObject.GetComponent<FixedJoint>();
		if ( joint == null )
			joint = gameObject.GetComponent<CharacterJoint>();

		if ( joint != null )
		{
			joint.breakForce = originalRipJointForce;
			joint.breakTorque = originalRipJointTorque;
		}

		ripBodyDisabledCount = 0;
	}

	/// <summary>
	/// Example: false, false, true leaves the count at 1 with the thresholds still at 1e13, and one
	/// more true restores them. A true while the count is 0 changes nothing.
	/// </summary>
	public void setRipBody( bool value )
	{
		Joint joint = null;

		joint = gameObject.GetComponent<FixedJoint>();
		if ( joint == null )
			joint = gameObject.GetComponent<CharacterJoint>();

		if ( joint != null )
		{
			if ( value )
			{
				ripBodyDisabledCount--;
				if ( ripBodyDisabledCount == 0 )
				{
					joint.breakForce = originalRipJointForce;
					joint.breakTorque = originalRipJointTorque;
				}
				if ( ripBodyDisabledCount < 0 )	// in case something is wrong in the use of setRipBody method
					ripBodyDisabledCount = 0;
			}
			else
			{
				if ( ripBodyDisabledCount == 0 )
				{
					joint.breakForce = 1.0E13f;
					joint.breakTorque = 1.0E13f;
				}
				ripBodyDisabledCount++;
			}
		}
	}

	public bool hasBrokenJoint()
	{
		Joint joint = gameObject.GetComponent<Joint>();
		return joint == null && hasJoint;
	}

	void OnCollisionEnter( Collision collision )
	{
        if ( listener != null )
			listener( this.gameObject, collision );
    }

	/// <summary>
	/// Only the joint that GetComponent&lt;Joint&gt; finds first is reported, together with the
	/// object of its connected body.
	/// </summary>
	void OnJointBreak()
	{
		if ( jointBreakListener != null )
		{
			Joint breakableJoint = gameObject.GetComponent<Joint>();
			if ( breakableJoint != null )
				jointBreakListener( gameObject, breakableJoint.connectedBody.gameObject );
		}
	}
}
