using UnityEngine;

/// @ingroup 2D
/// @brief Abstract item font resizer
///
/// Editor for 2d text allows correctly resize and align the text.
/// 
/// @note WARNING THIS STILL IN DEVELOPMENT
/// @note WARNING words will be not separated if the word height is bigger than 
/// drawable zone height.
/// @note WARNING text anchor only works with centered items.
public abstract class FixedText : MonoBehaviour {
	
	/// @brief Text position anchor 
	public enum ANCHOR {
		UPPER_LEFT,
		UPPER_CENTER,
		UPPER_RIGHT,

		MIDDLE_LEFT,
		MIDDLE_CENTER,
		MIDDLE_RIGHT,
		
		LOWER_LEFT,
		LOWER_CENTER,
		LOWER_RIGHT
	}
	
	/// @brief Permit scale the text instead of split text in lines. 
	/// 
	/// Add lines if resizeTextWidth is false and instead scale the text.
	public bool resizeTextWidth = false;
	
	/// @brief Permit scale the text instead of split text in lines.
	/// 
	/// Add lines if resizeTextWidth is false and instead scale the text.
	public bool resizeTextHeight = false;
	
	/// @brief Permits keep aspect of original font text
	/// if resizeTextWidth and resizeTextHeight are in use.
	public bool keepAspectRatio = false;
	
	/// @brief Text drawable zone determine the text delimitator TextMesh.
	/// 
	/// Set a great value or resizeTextWidth = true in order to avoid splitting 
	/// text in lines.
	/// Set a great value or resizeTextHeight = true in order to avoid splitting 
	/// text in lines.
	public Vector2 drawableZone=new Vector2();

	/// @brief The text to show
	public string text;

	/// @brief Should be implemented
	///
	/// @return Anchor used in the fixed text object.
	protected abstract ANCHOR getAnchor();

	/// @brief Defines the method to internally set the text.
	/// 
	/// Called from setText
	protected abstract void setInternalText(string text);
	
	/// @brief Change the fixed text..
	///
	/// Set the text and calls updateScale()
	///
	/// @param _text New text. 
	public void setText(string _text) {
		text = _text;
		
		setInternalText(_text);

		updateScale();
	}
	
	/// @brief Calculate the length on pixels of the given text (Only one line).
	/// @param text Text to measure
	/// @return The lengt of the text.
	protected float getWordLenghtInPixels(string text) {
		// The width is read from the rendered mesh, so this leaves the measured text on screen
		// until the caller sets the final text.
		setInternalText(text); // That's necessary because renderer.bounds
		
		return getLocalBounding().x;
	}
	
	/// @brief Returns the object Mesh Rederer bounding independent of its scale and rotation.
	///
	/// @return Bounding on its local coordinates.
	protected Vector3 getLocalBounding() {
		
		// Parent, rotation, position and scale are cleared for the moment, so the world-space
		// renderer.bounds gives the unscaled, unrotated size. All of them are put back before
		// returning.
		Quaternion originalRotation = transform.localRotation;
		Vector3 originalPosition = transform.localPosition;
		Vector3 originalScale = transform.localScale;
		
		Transform originalParent = transform.parent;
		transform.parent = null;
		transform.rotation = Quaternion.identity;
		transform.position = Vector3.zero;
		
		transform.localScale = Vector3.one;
		
		Vector3 bounding = renderer.bounds.size;
		
		// The parent goes back first, so the saved local values apply to it again.
		transform.parent = originalParent;
		transform.localRotation = originalRotation;
		transform.localPosition = originalPosition;
		transform.localScale = originalScale;
		
		return bounding;
	}
	
	/// @brief Draw wire box of the text drawable zone.
	///
	void OnDrawGizmosSelected() {
		// A zero drawable width turns off both the gizmo and any fitting.
		if(drawableZone.x != 0) {
			
			Vector3 drawableBounds = new Vector3(drawableZone.x, drawableZone.y, 0);
			Vector3 pivotOffset = Vector3.zero;

			ANCHOR anchor = getAnchor();
			if(anchor == ANCHOR.UPPER_RIGHT || anchor == ANCHOR.MIDDLE_RIGHT || anchor == ANCHOR.LOWER_RIGHT) {
				// Offsets are in units of the zone size. A right anchor puts the box left of the
				// pivot: a zone 4 wide is centred at x = -2.
				pivotOffset.x = -0.5f;
			} else if(anchor == ANCHOR.UPPER_LEFT || anchor == ANCHOR.MIDDLE_LEFT || anchor == ANCHOR.LOWER_LEFT) {
				pivotOffset.x = 0.5f;
			}
			
			if(anchor == ANCHOR.UPPER_RIGHT || anchor == ANCHOR.UPPER_CENTER || anchor == ANCHOR.UPPER_LEFT) {
				pivotOffset.y = -0.5f;
				
			} else if(anchor == ANCHOR.LOWER_RIGHT || anchor == ANCHOR.LOWER_CENTER || anchor == ANCHOR.LOWER_LEFT) {
				pivotOffset.y += 0.5f;
			}

			if(resizeTextWidth || resizeTextHeight) {
				transform.localScale = Vector3.one;
			} else {
				// Wrapped text has no height limit, so the box is drawn very tall.
				drawableBounds.y = 100000;
			}
										
			Gizmos.color = Color.red;
			Gizmos.matrix = renderer.localToWorldMatrix;
			Gizmos.DrawWireCube(Vector3.Scale(drawableBounds, pivotOffset), drawableBounds);
			Gizmos.matrix = Matrix4x4.identity;
			
			// Recomputing here keeps the layout current in the editor while the object is
			// selected.
			updateScale();
		}
	}

	/// @brief Resize or align the text object
	///
	/// Scales or align the text object.
	/// If resizeTextWidth or resizeTextHeight is true, the text will be resized
	/// in order to fit in the drawable area.
	/// Otherwise the text will be adapted bye adding lines until its fit on the 
	/// drawable area
	public void updateScale()
	{
		// With a zero width the text is shown unchanged.
		if(drawableZone.x != 0) {
			if(resizeTextWidth || resizeTextHeight) {
				setInternalText(text);
				
				Vector3 textBounding = getLocalBounding();
				
				float finalScaleX = 1;
				float finalScaleY = 1;
				// Text only shrinks, never grows. For example, text 200 wide in a zone 150 wide
				// gets scale 0.75, and text that already fits keeps 1.
				if(textBounding.x > drawableZone.x && resizeTextWidth && textBounding.x != 0) {
					finalScaleX = drawableZone.x / textBounding.x;
				}
				if(textBounding.y > drawableZone.y && resizeTextHeight && textBounding.y != 0) {
					finalScaleY = drawableZone.y / textBounding.y;
				}
								
				if(keepAspectRatio && finalScaleX != finalScaleY) {
					// The smaller factor wins so both axes still fit: 0.75 and 1 both become 0.75.
					finalScaleY = finalScaleX = System.Math.Min(finalScaleX, finalScaleY);
				}
				
				transform.localScale = new Vector3(finalScaleX, finalScaleY, 0);
			} else {
				// Words are split on single spaces only. Each candidate line is rendered and
				// measured, so every word costs one text update.
				string[] wordList = text.Split(' ');
				string newText = string.Empty;
				string textLine = string.Empty;
				
				foreach(string s in wordList) {
					float lineLength = getWordLenghtInPixels(textLine+" "+s);
					// A word wider than the zone is never broken; it starts a line of its own.
					if(lineLength > drawableZone.x && textLine != string.Empty) {
						newText += textLine + "\n";
						textLine = s;
					} else {
						textLine += (textLine != string.Empty ? " " : string.Empty) + s;
					}
				}
				// Every line, the last included, ends with a newline.
				if(textLine != string.Empty) {
					newText += textLine + "\n";
				}
				// This replaces the measuring text left by getWordLenghtInPixels. The text field
				// keeps the unwrapped original, so each call wraps again from scratch.
				setInternalText(newText);
			}
		} else {
			setInternalText(text);
		}
	}
}
