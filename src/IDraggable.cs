using UnityEngine;

/// <summary>
/// Something the InputManager can drag: a touch that begins on it and moves starts a drag, each
/// further move continues it, and lifting the touch ends it.
/// </summary>
public interface IDraggable
{
	void DragBeginAction( DeviceInput _touchInfo );
	void DragginAction( DeviceInput _touchInfo );
	void DragEndAction( DeviceInput _touchInfo );
}
