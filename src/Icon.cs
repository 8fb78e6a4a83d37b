using UnityEngine;

/// <summary>
/// One pooled score icon: it slides toward a target, and once it is the head and has arrived, it
/// waits out its lifetime and then shrinks away.
/// </summary>
public class Icon
{
	float m_iconDisplacementVelocity = 0f;
	float m_iconScaleVelocity = 0f;
	float m_lifetime = 0f;
	private Vector3 m_targetPosition;
	
	GameObject m_gameObject;
	exSprite m_exSprite;
	bool m_isHead;
	
	public Icon( GameObject iconGameObject )
	{
		m_gameObject = iconGameObject;
		m_gameObject.active = false;
		m_exSprite = m_gameObject.GetComponent<exSprite>();
		m_isHead = false;
	}
	
	public void Update( float deltaTime )
	{
		// Moving the icon to the next position
		m_gameObject.transform.position = Vector3.Lerp( m_gameObject.transform.position, m_targetPosition, deltaTime * m_iconDisplacementVelocity );
		
		float sqrDistance = ( Vector3.SqrMagnitude( m_targetPosition - m_gameObject.transform.position ) );
		
		// The distance from the icon to its target position must be minimum, and the icon must be the head
		if( m_isHead && sqrDistance < 0.1f )
		{
			m_lifetime -= deltaTime;
			// Clamping at zero lets the exact equality test below hold once the time has run out.
			m_lifetime = m_lifetime < 0 ? 0 : m_lifetime;
			
			// Lifetime for the icon element is over, so invisible the element again
			if( m_lifetime == 0f )
			{
				// Invisible the icon element
				m_gameObject.transform.localScale = Vector3.Lerp( m_gameObject.transform.localScale, Vector3.zero, deltaTime * m_iconScaleVelocity );
				
				// This icon will be deleted once its scale is minimum
				float sqrDistanceLocalScale = ( Vector3.SqrMagnitude( Vector3.zero - m_gameObject.transform.localScale ) );
				// Squared threshold 0.01 means a scale length under 0.1; the score shown is pushed
				// to the main score only at this point.
				if( sqrDistanceLocalScale < 0.01f )
				{
					// Increasing current score after the icon has disappeared
					Blackboard.playingState.hudGameObject.GetComponent<Hud>().SetMainScore( Blackboard.playingState.Score );
					SetActive( false );
				}
			}
		}
	}
	
	public void SetTargetPosition( Vector3 targetPosition )
	{
		m_targetPosition = targetPosition;
	}
	
	public void SetPosition( Vector3 position )
	{
		m_gameObject.transform.position = position;
	}
	
	/// <summary>
	/// Deactivating zeroes the velocities, so a reused icon stays still until ForceImediateRemoval
	/// sets them again.
	/// </summary>
	public void SetActive( bool active )
	{
		if( active == false )
		{
			SetScore( 0 );
			m_iconDisplacementVelocity = 0f;
			m_iconScaleVelocity = 0f;
			m_lifetime = 0f;
		}
		
		m_gameObject.SetActiveRecursively( active );
		m_isHead = false;
		m_gameObject.transform.localScale = Vector3.one;
	}
	
	public void SetScore( int newScore )
	{
		m_gameObject.GetComponentInChildren<exSpriteFont>().text = "" + newScore;
	}
	
	public bool IsActive()
	{
		return m_gameObject.active;
	}
	
	public void SetIsHead()
	{
		m_isHead = true;
		m_lifetime = 1f;
	}
	
	/// <summary>
	/// True gives faster shrink (50) and slide (30) and ends the lifetime at once; false keeps the
	/// lifetime and uses 20 and 10.
	/// </summary>
	public void ForceImediateRemoval( bool forceRemoval )
	{
		m_lifetime = forceRemoval == true ? 0 : m_lifetime;
		
		m_iconScaleVelocity = forceRemoval == true ? 50f : 20f;
		m_iconDisplacementVelocity = forceRemoval == true ? 30f : 10f;
	}
	
	public void SetIcon( string textureName )
	{
		// An unknown texture name gives -1, and the previous sprite is left in place.
		int index = m_exSprite.atlas.GetIndexByName( textureName );
		
		if( index != -1 )
		{
			m_exSprite.SetSprite( m_exSprite.atlas, index );
		}
	}
}
