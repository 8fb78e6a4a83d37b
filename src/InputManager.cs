using UnityEngine;

/// <summary>
/// Copy of one touch; the instances are reused from a buffer, so a handler must not keep the
/// reference past its call.
/// </summary>
public class DeviceInput
{
	public int fingerId;
	public Vector3 position;
	public Vector2 deltaPosition;
	public TouchPhase phase;
}


public class InputManager : MonoBehaviour {
	
	/// <summary>
	/// Five buffer slots; getTouch with an index of five or more throws.
	/// </summary>
	private DeviceInput[] touchesBuffer = new DeviceInput[]{new DeviceInput(), new DeviceInput(), new DeviceInput(), new DeviceInput(), new DeviceInput()};
	public bool ignoreInput = false;
	
	private bool isDragging = false;
	
	private bool mouseDragging = false;
	
	private IDraggable draggableScript = null;
	/// <summary>
	/// The touchable that got TouchDownAction; it alone gets the later TouchUpAction or
	/// TouchCancelledAction.
	/// </summary>
	private IToucheable initialToucheableScript = null;
	
	public Camera inputCamera = null;
	
	private static InputManager instance;
	
	/// <summary>
	/// Created on first access if none exists; cleared on quit so no destroyed instance is handed
	/// out.
	/// </summary>
	public static InputManager Instance
	{
		get
		{
			if( instance == null )
			{
				instance = new GameObject( "InputManager" ).AddComponent<InputManager>();
			}
			return instance;
		}
	}
	
	public void OnApplicationQuit()
	{
		instance = null;
	}
	
	// Every frame check the user input and put on a buffer
	private void     Update()
	{
		// If the input is not ignored...
		if( ignoreInput == false )
		{
			// Check if we have any input in this frame
			for( int i = 0; i < getTouchCount() && i < touchesBuffer.Length; i++ )
			{
				DeviceInput currentTouch = getTouch( i );
			
				// Touch phases
				switch( currentTouch.phase )
				{
					//Began
					case( TouchPhase.Began ):
					
						// Check if input has imapacted something
						RaycastHit hit;
					
						// If we collide with something...
						if( inputHasCollided( currentTouch, out hit, 0, inputCamera ) )
						{
							// Get the GameObject that we colided with
							GameObject collidingObject = hit.collider.gameObject;

							// Check if our colliding object has some component...
							Component[] attachedComponents = collidingObject.GetComponents( typeof( Component ) );

							// If our colliding object has any script...toucheable and draggable
							foreach( Component attachedComponent in attachedComponents )
							{
								// Handle draggingScript
								if( ( attachedComponent as IDraggable ) != null )
								{
									// If we have not found a draggable script...
									if( draggableScript == null )
									{
										draggableScript = ( IDraggable )attachedComponent;
									}
								}
							
								// Handle toucheableScript
								if( ( attachedComponent as IToucheable ) != null )
								{
									// If we have not found a toucheable script...
									if( initialToucheableScript == null )
									{
										initialToucheableScript = ( IToucheable )attachedComponent;
										initialToucheableScript.TouchDownAction( currentTouch );
									}
								}
							}
						}
						break;
				
					//Stationary
					case( TouchPhase.Stationary ):
						break;
				
					//Moved
					case( TouchPhase.Moved ):
						// If we were not dragging we can start dragging
						if( isDragging == false )
						{
							if( draggableScript != null )
							{
								isDragging = true;
								draggableScript.DragBeginAction( currentTouch );
							}
						}
						else
						{
							if( draggableScript != null )
							{
								draggableScript.DragginAction( currentTouch );
							}
						}
						break;
					
					//Ended
					case( TouchPhase.Ended ):
						// A drag that ends never produces a touch-up, so a dragged button does not
						// also count as clicked.
						if( isDragging == true )
						{
							if( draggableScript != null )
							{
								isDragging = false;
								draggableScript.DragEndAction( currentTouch );
								draggableScript = null;
								initialToucheableScript = null;
							}
						}
						else
						{
							//we cancel any draggging
							if( draggableScript != null )
							{
								draggableScript = null;
							}
							
							// Check if input has impacted something
							if( inputHasCollided( currentTouch, out hit, 0, inputCamera ) )
							{
								// Get the GameObject that we collided with
								GameObject collidingObject = hit.collider.gameObject;
								
								// Check if the collided object has got a toucheable script
								IToucheable toucheableScript = ( IToucheable )collidingObject.GetComponent( typeof( IToucheable ) );
								
								if( toucheableScript != null )
								{
									// Touch up fires only when the finger is lifted over the same
									// touchable it went down on; anywhere else the touch is
									// cancelled.
									if( initialToucheableScript == toucheableScript )
									{
										initialToucheableScript.TouchUpAction( currentTouch );
										initialToucheableScript = null;
										toucheableScript = null;
									}
									else
									{
										if( initialToucheableScript != null )
										{
											initialToucheableScript.TouchCancelledAction( currentTouch );
											initialToucheableScript = null;
											toucheableScript = null;
										}
									}
								}
								else
								{
									if( initialToucheableScript != null )
									{
										initialToucheableScript.TouchCancelledAction( currentTouch );
										initialToucheableScript = null;
									}
								}
							}
							else
							{
								if( initialToucheableScript != null )
								{
									initialToucheableScript.TouchCancelledAction( currentTouch );
									initialToucheableScript = null;
								}
							}
						}
						break;
					
					//Canceled
					case( TouchPhase.Canceled ):
						
						if( isDragging == true )	// if we were dragging stop it, otherwise dragged button would be clicked
						{
							if( draggableScript != null )
							{
								isDragging = false;
								draggableScript.DragEndAction( currentTouch );
								draggableScript = null;
								initialToucheableScript = null;
							}
						}
						else
						{
							//we cancel any draggging
							if( draggableScript != null )
							{
								draggableScript = null;
							}
							
							if( initialToucheableScript != null )
							{
								initialToucheableScript.TouchCancelledAction( currentTouch );
								initialToucheableScript = null;
							}
						}
						break;
				}
			}
		}
	}
	
	// Members
	public int getTouchCount()
	{
		return Input.touchCount;
	}
	
	public DeviceInput getTouch( int _index )
	{
		touchesBuffer[_index].fingerId = Input.touches[_index].fingerId;
		touchesBuffer[_index].deltaPosition = Input.touches[_index].deltaPosition;
		touchesBuffer[_index].phase = Input.touches[_index].phase;
		touchesBuffer[_index].position = (Vector3) Input.touches[_index].position;
		
		return touchesBuffer[_index];
	}
	
	/// <summary>
	/// layerMask is not applied to the raycast; every collider can be hit.
	/// </summary>
	public bool inputHasCollided( DeviceInput _touchInfo, out RaycastHit hit, int layerMask, Camera camera )
	{
		hit = new RaycastHit();
		
		Ray ray = camera.ScreenPointToRay( _touchInfo.position );
		
		if( Physics.Raycast( ray, out hit ) )
		{
			return true;
		}
		return false;
	}
}
