using UnityEngine;

/// @ingroup 2D
/// @brief Item font 
///
/// Editor for 2d sprite allows correctly resize and align the sprite.
/// 
/// @note WARNING THIS STILL IN DEVELOPMENT
/// @note WARNING text anchor only works with centered items.
[RequireComponent(typeof(exSpriteFont))]
public class FixedSpriteFont : FixedText {

	exSpriteFont cachedText;
	
	void Awake () {
		cachedText = GetComponent<exSpriteFont>();
	}

	protected override ANCHOR getAnchor ()
	{
		// getAnchor can run from OnDrawGizmosSelected in the editor before Awake, so the component
		// is fetched here as well.
		if(cachedText == null) {
			cachedText = GetComponent<exSpriteFont>();
		}
				
		switch(cachedText.anchor) {
		case exPlane.Anchor.TopLeft:
			return ANCHOR.UPPER_LEFT;
		case exPlane.Anchor.TopCenter:
			return ANCHOR.UPPER_CENTER;
		case exPlane.Anchor.TopRight:
			return ANCHOR.UPPER_RIGHT;
		
		case exPlane.Anchor.MidLeft:
			return ANCHOR.MIDDLE_LEFT;
		case exPlane.Anchor.MidCenter:
			return ANCHOR.MIDDLE_CENTER;
		case exPlane.Anchor.MidRight:
			return ANCHOR.MIDDLE_RIGHT;
		
		case exPlane.Anchor.BotLeft:
			return ANCHOR.LOWER_LEFT;
		case exPlane.Anchor.BotCenter:
			return ANCHOR.LOWER_CENTER;
		case exPlane.Anchor.BotRight:
		// BotRight and any anchor not listed above both map to LOWER_RIGHT.
		default:
			return ANCHOR.LOWER_RIGHT;
		}
	}

	protected override void setInternalText (string text)
	{
		if(cachedText == null) {
			cachedText = GetComponent<exSpriteFont>();
		}
		
		cachedText.text = text;
		// The mesh is rebuilt right away because getLocalBounding reads renderer bounds straight
		// after this call.
		cachedText.ForceUpdateMesh(cachedText.meshFilter.sharedMesh);
	}
	
}
