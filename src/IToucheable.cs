using UnityEngine;

/// <summary>
/// Something the InputManager can touch: it gets TouchDownAction when a touch begins on it, then
/// either TouchUpAction or TouchCancelledAction when that touch ends.
/// </summary>
public interface IToucheable
{
	void TouchDownAction( DeviceInput _touchInfo );
	void TouchUpAction( DeviceInput _touchInfo );
	void TouchCancelledAction( DeviceInput _touchInfo );
}
