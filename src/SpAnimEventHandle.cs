/*
 * Emits particles from the assigned emitter each time ShowEffect is called.
 */
using UnityEngine;

public class SpAnimEventHandle : MonoBehaviour {
	
	public ParticleEmitter fx;
	
	private void ShowEffect () {
		// The fx emitter must be assigned first, since Emit is called on it directly.
		fx.Emit();		
	}
}
