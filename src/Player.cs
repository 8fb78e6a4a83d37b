using UnityEngine;

public class Player : MonoBehaviour {
	
	public exSprite character;
			
	//! @brief Play a sprite animation
	//! @param name Animation to play
	private void PlaySpriteAnim(string _name)
	{
		character.spanim.Play(_name);
	}
	
}
