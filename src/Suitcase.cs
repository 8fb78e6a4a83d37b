/*
 * Keeps an arm pinned until a joint on this object breaks, and can put the whole rig back. Awake
 * records the arm's world pose, OnJointBreak frees the arm, and ResetSuitcase stops every body and
 * pins the arm again.
 */
using UnityEngine;

public class Suitcase : MonoBehaviour 
{
	public GameObject arm;
	
	private Vector3		initialArmPosition;
	private Quaternion	initialArmRotation;
	
	public Suitcase()
	{
	}
	
	public void Awake()
	{
		initialArmPosition	= arm.transform.position;
		initialArmRotation	= arm.transform.rotation;
	}
	
	public void ResetSuitcase( bool enable )
	{
		Rigidbody[] rbs = base.transform.parent.gameObject.GetComponentsInChildren<Rigidbody>();
		
		foreach( Rigidbody rb in rbs )
		{
			if(!rb.isKinematic)
			{
				rb.velocity = Vector3.zero;
				rb.angularVelocity = Vector3.zero;
			}
			else
			{
				rb.isKinematic = false;
				rb.velocity = Vector3.zero;
				rb.angularVelocity	= Vector3.zero;
				rb.isKinematic = true;
			}
		}
		
		arm.rigidbody.isKinematic = true;
		arm.collider.enabled = false;
		arm.transform.position = initialArmPosition;
		arm.transform.rotation = initialArmRotation;
	}
	
	private void OnJointBreak( float breakforce )
	{
		arm.rigidbody.isKinematic 	= false;
		arm.collider.enabled 		= true;
	}
}
