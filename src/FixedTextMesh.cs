using UnityEngine;

/// @ingroup 2D
/// @brief Item font 
///
/// Editor for 2d TextMesh allows correctly resize and align the TextMesh.
/// 
/// @note WARNING THIS STILL IN DEVELOPMENT
/// @note WARNING text anchor only works with centered items.
[RequireComponent(typeof(TextMesh))]
public class FixedTextMesh : FixedText {

	/// <summary>
	/// Filled in Awake, or on first use by getAnchor or setInternalText.
	/// </summary>
	TextMesh cachedText;
	
	void Awake () {
		cachedText = GetComponent<TextMesh>();
	}

	protected override ANCHOR getAnchor ()
	{
		// The gizmo code can call this in the editor before Awake has run.
		if(cachedText == null) {
			cachedText = GetComponent<TextMesh>();
		}
				
		switch(cachedText.anchor) {
		case TextAnchor.UpperLeft:
			return ANCHOR.UPPER_LEFT;
		case TextAnchor.UpperCenter:
			return ANCHOR.UPPER_CENTER;
		case TextAnchor.UpperRight:
			return ANCHOR.UPPER_RIGHT;
		
		case TextAnchor.MiddleLeft:
			return ANCHOR.MIDDLE_LEFT;
		case TextAnchor.MiddleCenter:
			return ANCHOR.MIDDLE_CENTER;
		case TextAnchor.MiddleRight:
			return ANCHOR.MIDDLE_RIGHT;
		
		case TextAnchor.LowerLeft:
			return ANCHOR.LOWER_LEFT;
		case TextAnchor.LowerCenter:
			return ANCHOR.LOWER_CENTER;
		case TextAnchor.LowerRight:
		// LowerRight and any other value both map to LOWER_RIGHT.
		default:
			return ANCHOR.LOWER_RIGHT;
		}
	}

	protected override void setInternalText (string text)
	{
		if(cachedText == null) {
			cachedText = GetComponent<TextMesh>();
		}
		
		cachedText.text = text;
	}
	
}
