/*
 * Animates HUD score icons as a vertical stack drawn from a pool of ten. PushIcon activates the
 * first free pooled icon at the spawn point and appends it to the active list. Update recomputes
 * the stack targets only when m_updatePositions is set, lets each Icon animate, and drops icons
 * that have deactivated themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class IconList
{
	/// <summary>
	/// Above this many active icons, every icon is switched to immediate removal and faster
	/// movement.
	/// </summary>
	private const int m_numberOfPilableIcons = 6;
	private const int m_maxNumberOfIcons = 10;
	private const float m_iconVerticalDistance = 20f;
	
	private List<Icon> m_iconList; // Owner Icon class
	private List<Icon> m_activeIconsList;  // The icons are destroy directly from that list (Icons are not owners)
	private bool m_updatePositions;
	
	private Vector3 m_iconInitialPosition;
	private Vector3 m_iconVerticalLimit;
	
	private Vector3 m_iconInitialOffset = new Vector3( 55, -115, 0 );
	private Vector3 m_iconVerticalOffset = new Vector3( 55, 65, 0 );
	
	public IconList( GameObject rootHudObject, GameObject hudIcon )
	{
		m_iconList = new List<Icon>( m_maxNumberOfIcons );
		m_activeIconsList = new List<Icon>( m_maxNumberOfIcons );
		
		// Both anchors are fixed here from the root's position at construction time.
		m_iconInitialPosition   = rootHudObject.transform.position + m_iconInitialOffset;
		m_iconVerticalLimit     = rootHudObject.transform.position + m_iconVerticalOffset;
		
		for( int i = 0; i < m_maxNumberOfIcons; i++ )
		{
			GameObject iconInstance = GameObject.Instantiate( hudIcon, Vector3.zero, Quaternion.identity ) as GameObject;
			iconInstance.transform.parent = rootHudObject.transform;
			
			Icon hudIconElement = new Icon( iconInstance );
			m_iconList.Add( hudIconElement );
			hudIconElement.SetActive( false );
		}
	}
	
	public void Update( float deltaTime )
	{
		if( m_updatePositions )
		{
			for( int i = 0; i < m_activeIconsList.Count; i++ )
			{
				// SetIsHead runs before ForceImediateRemoval, so when there are more than six
				// icons the head's fresh one-second lifetime is zeroed straight away.
				if( i == 0 )
				{
					m_activeIconsList[i].SetIsHead();
				}
				
				m_activeIconsList[i].ForceImediateRemoval( m_activeIconsList.Count > m_numberOfPilableIcons ? true : false );
				
				// Index 0 sits at the top and each later icon sits 20 units lower. With the root
				// at the origin, icon 2 targets (55, 25, 0).
				Vector3 nextPosition = m_iconVerticalLimit - ( ( float )i * ( Vector3.up * m_iconVerticalDistance ) );
				m_activeIconsList[i].SetTargetPosition( nextPosition );
			}
			
			m_updatePositions = false;
		}
		
		for( int i = 0; i < m_activeIconsList.Count; i++ )
		{
			m_activeIconsList[i].Update( deltaTime );
		}
		
		// Delete from list flawlessly using foreach block
		foreach( Icon currentIcon in m_activeIconsList )
		{
			if( currentIcon.IsActive() == false )
			{
				// Only one icon is removed per frame. The break is required because changing the
				// list would invalidate the foreach enumerator.
				m_activeIconsList.Remove( currentIcon );
				m_updatePositions = true;
				break;
			}
		}
	}
	
	public void PushIcon( string textureName, int score )
	{
		for( int i = 0; i < m_maxNumberOfIcons; i++ )
		{
			// Find the first available hudIcon element and render with the new texture
			if( m_iconList[i].IsActive() == false )
			{
				Icon currentHudIcon = m_iconList[i];
			
				currentHudIcon.SetPosition( m_iconInitialPosition );
				currentHudIcon.SetIcon( textureName );
			
				currentHudIcon.SetActive( true );
				// The score is set after activation because GetComponentInChildren skips inactive
				// children by default.
				currentHudIcon.SetScore( score );
				
				m_activeIconsList.Add( currentHudIcon );
			
				// Update element position
				m_updatePositions = true;
				break;
			}
		}
	}
	
	// Reset
	public void Reset()
	{
		// Clear current icon list
		m_activeIconsList.Clear();
		m_activeIconsList.RemoveRange( 0, m_activeIconsList.Count );
		
		for( int i = 0; i < m_maxNumberOfIcons; i++ )
		{
			if( m_iconList[i].IsActive() == true )
			{
				m_iconList[i].SetActive( false );
			}
		}
	}
}
