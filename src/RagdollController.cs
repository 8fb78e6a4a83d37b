/*
 * Manages a ragdoll, found as the first direct child that has a Rigidbody. Awake saves every
 * node's pose and joint settings so they can be restored later. Other methods walk the child
 * hierarchy to toggle physics, attach collision handlers, and set rip behaviour, particle timing
 * and physics materials. Most public methods start at the ragdoll root and recurse depth-first
 * through each descendant transform. The collision-handler and activation walks stop at nodes
 * whose name is in IgnoreNodeNames, which skips that node's whole subtree.
 */
using UnityEngine;
using System.Collections.Generic;

public class RagdollController : MonoBehaviour 
{
	/// <summary>
	/// Mirrors the flag last passed to setRipBody; it does not read the handlers' own state back.
	/// </summary>
	private bool isRipBodySet;
	private string[] ignoreNodeNames;
	/// <summary>
	/// Holds one entry per ragdoll node in depth-first pre-order. restoreInitialPose depends on
	/// this order, so the hierarchy must keep the same nodes and child order between save and
	/// restore.
	/// </summary>
	private List<JointPose> originalPose;
	private Rigidbody ragdoll;

	public float breakJointForce;
	public float ripJointForce;
	public float ripJointTorque;
	public List<GameObject> unbreakable;
	public PhysicMaterial defaultMaterial;
	public PhysicMaterial noLimbMaterial;
	
	public bool IsRipBodySet
	{
		get{ return isRipBodySet; }
		set{ isRipBodySet = value; }
	}
	
	public string[] IgnoreNodeNames
	{
		get{ return ignoreNodeNames; }
		set{ ignoreNodeNames = value; }
	}

	public GameObject getRagDoll()
	{
		return this.ragdoll.gameObject;
	}
	
	/// <summary>
	/// Order matters here: the ragdoll must be found and the list created before saveInitialPose
	/// reads them.
	/// </summary>
	private void Awake()
	{
		findRagdoll();	
		originalPose = new List<JointPose>();
		saveInitialPose();
		isRipBodySet = false;
	}
	
	private Rigidbody findRagdoll()
	{
		// Searches only direct children, not deeper descendants, and keeps the first match; later
		// calls return the cached body.
		if( ragdoll == null )
		{
			foreach ( Transform t in this.gameObject.transform )
			{
				if ( t.GetComponent<Rigidbody>() != null )
				{
					ragdoll = t.GetComponent<Rigidbody>();
					break;
				}
			}
		}
		
		return ragdoll;
	}
	
	private void saveInitialPose()
	{
		this.saveInitialPose( this.ragdoll.transform );
	}
	
	private void saveInitialPose(Transform node)
	{
		// Each node gets exactly one entry: a character joint pose, else a fixed joint pose, else
		// a plain position and rotation pose. This keeps list indices in step with the restore
		// walk.
		Joint joint = null;
		
		joint = node.GetComponent<CharacterJoint>();
		if (joint != null)
		{
			CharacterJoint cj = (CharacterJoint)joint;
			CharacterJointPose	cjp	= new CharacterJointPose();
			cjp.owner				= node;
			cjp.position			= node.position;
			cjp.rotation			= node.rotation;
			cjp.connectedBody		= cj.connectedBody;
			cjp.axis				= cj.axis;
			cjp.swingAxis			= cj.swingAxis;
			cjp.lowTwistLimit		= cj.lowTwistLimit.limit;
			cjp.highTwistLimit		= cj.highTwistLimit.limit;
			cjp.swing1Limit			= cj.swing1Limit.limit;
			cjp.swing2Limit			= cj.swing2Limit.limit;
			originalPose.Add( cjp );
		}
		
		if( joint == null )
		{
			joint = node.GetComponent<FixedJoint>();
			if (joint != null)
			{
				FixedJoint fj = (FixedJoint)joint;
				FixedJointPose fjp	= new FixedJointPose();
				fjp.owner			= node;
				fjp.position		= node.position;
				fjp.rotation		= node.rotation;
				fjp.connectedBody	= fj.connectedBody;
				fjp.axis			= fj.axis;
				originalPose.Add( fjp );
			}
		}
		
		if( joint == null )
		{
			JointPose jp = new JointPose();
			jp.position = node.position;
			jp.rotation	= node.rotation;
			originalPose.Add( jp );
		}
		
		// Children are visited after their parent, which gives the pre-order the restore walk
		// expects.
		foreach (Transform j in node)
		{
			this.saveInitialPose( j );
		}
	}
	
	public void restoreInitialPose()
	{
		int idx = 0;
		this.restoreInitialPose( this.ragdoll.transform, ref idx );
	}
	
	private void restoreInitialPose(Transform node, ref int idx)
	{
		// idx is shared across the whole recursion through ref, so it advances once per node, in
		// the same order saveInitialPose added entries.
		JointPose ip= originalPose[idx];
		node.position 	= ip.position;
		node.rotation	= ip.rotation;

		switch ( ip.poseType )
		{
			case JointPose.ePoseType.CharacterJointPose:
			{
				CharacterJoint characterJoint   = node.GetComponent<CharacterJoint>();
				CharacterJointPose cjp			= (CharacterJointPose)ip;
				// A joint is rebuilt only when it is missing (Unity removes a joint when it
				// breaks) and the saved pose had a connected body. The anchor is set to zero, not
				// restored.
				if( characterJoint == null && ip.connectedBody != null )
				{
					characterJoint = node.gameObject.AddComponent<CharacterJoint>();
					characterJoint.connectedBody = ip.connectedBody;
					characterJoint.anchor = Vector3.zero;
					characterJoint.axis	= ip.axis;
					characterJoint.swingAxis = cjp.swingAxis;
				}

				if( characterJoint != null )
				{
					// SoftJointLimit is a struct, so each limit is copied, edited and assigned
					// back; editing the copy alone would leave the joint unchanged. Only the limit
					// values are restored.
					SoftJointLimit softJointLimit;
					softJointLimit              = characterJoint.lowTwistLimit;
					softJointLimit.limit        = cjp.lowTwistLimit;
					characterJoint.lowTwistLimit = softJointLimit;
					
					softJointLimit              = characterJoint.highTwistLimit;
					softJointLimit.limit        = cjp.highTwistLimit;
					characterJoint.highTwistLimit = softJointLimit;
					
					softJointLimit              = characterJoint.swing1Limit;
					softJointLimit.limit        = cjp.swing1Limit;
					characterJoint.swing1Limit = softJointLimit;
					
					softJointLimit              = characterJoint.swing2Limit;
					softJointLimit.limit        = cjp.swing2Limit;
					characterJoint.swing2Limit = softJointLimit;
				}

				break;
			}
			case JointPose.ePoseType.FixedJointPose:
			{
				FixedJoint fixedJoint = node.GetComponent<FixedJoint>();
				// Same rule as the character joint case; an existing fixed joint is left
				// untouched.
				if( fixedJoint == null && ip.connectedBody != null )
				{
					fixedJoint = node.gameObject.AddComponent<FixedJoint>();
					fixedJoint.connectedBody = ip.connectedBody;
					fixedJoint.anchor = Vector3.zero;
					fixedJoint.axis = ip.axis;
				}

				break;
			}
			
		}

		++idx;
		foreach (Transform t in node)
		{
			restoreInitialPose( t, ref idx);
		}
	}
	
	public void AddCollisionHandler( CollisionHandler.onCollisionEnter collisionEvent, CollisionHandler.onJointBreak jointBreakEvent)
	{
		this.AddCollisionHandler(this.getRagDoll().transform, collisionEvent, jointBreakEvent);
	}
	
	/// <summary>
	/// Adds a CollisionHandler and an AudioSource to each node not ignored, on every call, so
	/// calling it twice leaves two of each on a node.
	/// </summary>
	private void AddCollisionHandler(Transform node, CollisionHandler.onCollisionEnter collisionEvent, CollisionHandler.onJointBreak jointBreakEvent)
	{	
		if( ignoreNodeNames != null )
		{
			for( int i = 0; i < ignoreNodeNames.Length; ++i )
			{
				if ( node.name == ignoreNodeNames[i] )
				{
					return;	
				}
			}
		}

		CollisionHandler ch 		= node.gameObject.AddComponent<CollisionHandler>();
		ch.listener 				+= collisionEvent;
		ch.jointBreakListener 		+= jointBreakEvent;

		AudioSource source 			= node.gameObject.AddComponent<AudioSource>();
		source.playOnAwake 			= false;
		source.rolloffMode 			= AudioRolloffMode.Linear;
		
		
		foreach (Transform son in node)
		{
			AddCollisionHandler( son, collisionEvent, jointBreakEvent);
		}
	}
	
	public void setRagdollActive( bool value )
	{
		this.setRagdollActive( this.ragdoll.transform, value );
	}

	/// <summary>
	/// true makes bodies non-kinematic so physics drives them; false freezes them under transform
	/// control.
	/// </summary>
	private void setRagdollActive( Transform root, bool value )
	{
		if( ignoreNodeNames != null )
		{
			for( int i = 0; i < ignoreNodeNames.Length; ++i )
			{
				if ( root.name == ignoreNodeNames[i] )
				{
					return;	
				}
			}
		}

		Rigidbody node = root.gameObject.GetComponent<Rigidbody>();
		if (node != null)
		{
			node.isKinematic = !value;
		}

		foreach (Transform t in root)
		{
			if( t != root )
			{
				setRagdollActive( t, value );
			}
		}
	}
	
	/// <summary>
	/// Writes into the caller's variables. Objects in unbreakable get 1e13 for both force and
	/// torque; all others get this component's ripJointForce and ripJointTorque.
	/// </summary>
	public void setRipJointForces( GameObject go, ref float ripJointForce, ref float ripJointTorque )
	{
		foreach( GameObject unbreakableGO in unbreakable )
		{
			if ( unbreakableGO == go )
			{
				ripJointForce = 10000000000000.0f;
				ripJointTorque = 10000000000000.0f;
				return;
			}
		}
		ripJointForce	= this.ripJointForce;
		ripJointTorque	= this.ripJointTorque;
	}
	
	public void setRipBody( bool value )
	{
		isRipBodySet = value;
		this.setRipBody( this.ragdoll.transform, value );
	}

	/// <summary>
	/// Only nodes that carry a CollisionHandler are told; no ignore list applies here.
	/// </summary>
	public void setRipBody( Transform root, bool value )
	{
		CollisionHandler ch = root.gameObject.GetComponent<CollisionHandler>();
		if( ch != null )
		{
			ch.setRipBody( value );
		}

		foreach (Transform t in root)
		{
			this.setRipBody( t, value );
		}
	}
	
	public void resetRipForces()
	{
		// Unlike the other walks, this one starts at the controller's own transform, so it covers
		// every child and not just the ragdoll subtree.
		this.resetRipForces( this.gameObject.transform );	
	}
	
	public void resetRipForces( Transform root )
	{
		CollisionHandler ch = root.gameObject.GetComponent<CollisionHandler>();
		if( ch != null )
		{
			ch.resetRipForces();
		}
		
		foreach (Transform t in root)
		{
			if( t != root )
			{
				this.resetRipForces( t );
			}
		}
	}
	
	
	public void setFireParticlesTime( float time )
	{
		this.setFireParticlesTime( this.ragdoll.transform, time );
	}
	
	public void setFireParticlesTime( Transform root, float time )
	{
		ParticleController pc = root.gameObject.GetComponent<ParticleController>();
		// Only a node named FireParticleContainer that has a ParticleController is changed; the
		// walk still goes on below nodes that don't match.
		if( pc != null && root.name == "FireParticleContainer" )
		{
			for( int i = 0; i < pc.particlesSystem.Length; ++i )
			{
				pc.particlesSystem[i].timeActive = time;
			}
		}
		
		
		foreach (Transform t in root)
		{
			this.setFireParticlesTime( t, time );
		}
	}
	
	public void hideParticles()
	{
		this.hideParticles( this.ragdoll.transform );
	}
	
	private void hideParticles( Transform root )
	{
		ParticleController pc = root.gameObject.GetComponent<ParticleController>();
		if( pc != null )
		{
			pc.Activate( false );
		}
		
		foreach (Transform t in root)
		{
			this.hideParticles( t );
		}
	}
	
	public void setPhysicsMaterial( PhysicMaterial material )
	{
		this.setPhysicsMaterial( this.ragdoll.transform, material );
	}

	public void setPhysicsMaterial( Transform root, PhysicMaterial material )
	{
		Collider c = root.gameObject.GetComponent<Collider>();
		if( c != null )
		{
			c.material = material;
		}
		
		foreach (Transform t in root)
		{
			this.setPhysicsMaterial( t, material );
		}
	}

	/// <summary>
	/// Follows connectedBody links upward from son and returns true when any body in that chain has
	/// the given name. It returns false once a node has no joint or no connected body.
	/// </summary>
	public bool isAttachedToParent( GameObject son, string parentName )
	{
		Joint joint = son.GetComponent<Joint>();
		if( joint != null && joint.connectedBody != null )
		{
			if ( joint.connectedBody.name == parentName )
			{
				return true;
			}
			else
			{
				return this.isAttachedToParent( joint.connectedBody.gameObject, parentName );
			}
		}
		return false;
	}
	
	/// <summary>
	/// Searches the transform tree below parent depth-first for a descendant with the given name;
	/// parent itself is not compared.
	/// </summary>
	public bool isAttachedToSon( GameObject parent, string sonName )
	{
		foreach( Transform child in parent.transform )
		{
			if( child.name == sonName )
			{
				return true;
			}
			else if( isAttachedToSon( child.gameObject, sonName ) )
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// True if the name is found either along the joint chain or among the transform descendants.
	/// </summary>
	public bool isAttachedTo( GameObject go, string name )
	{
		return (isAttachedToParent( go, name ) || isAttachedToSon( go, name ) );
	}
	
	public void AddForce( Vector3 force )
	{
		// Applied as an impulse, and only to the root body.
		ragdoll.AddForce( force, ForceMode.Impulse );
	}
	
	/// <summary>
	/// Returns rip forces, particles and colliders to their defaults. Pose and kinematic state are
	/// not touched, so restoreInitialPose and setRagdollActive must be called separately.
	/// </summary>
	public void reset()
	{
		resetRipForces();
		hideParticles();
		setPhysicsMaterial(defaultMaterial);
	}
}
