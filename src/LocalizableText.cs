/*
 * Shows a localized string on a TextMesh or, failing that, on an exSpriteFont on the same object.
 * It refreshes on Start, on setKey, and on language changes while enabled.
 */
using UnityEngine;

public class LocalizableText : MonoBehaviour {
	
	public string keyText;
	
	public bool deactivateOnNotFound = true;
	
	// Use this for initialization
	void Start () 
	{
		updateText();
	}

	public void setKey(string _key)
	{
		keyText = _key;
		updateText();
	}
	
	public void updateText()
	{
		if (LocalizationManager.getInstance().hasLanguageLoaded())
		{
			string text = LocalizationManager.getInstance().GetText(keyText);
			// GetText falls back to the key when a language is loaded, so an empty result here
			// only comes from an empty key, and the label is then left unchanged.
			if (text != string.Empty)
			{
				TextMesh labelText = GetComponent<TextMesh>();
				if (labelText != null)
				{
					labelText.text = text;
				} 
				else
				{
					exSpriteFont label = GetComponent<exSpriteFont>();
					if (label != null)
					{
						label.text = text;
					}
					else
					{
						Logger.LogError("LocalizableText.updateText(): not TextMesh/exSpriteFont on '" + gameObject.name + "' gameobject.");
					}
				}
			}
			
		} else {
			Logger.LogWarning("LocalizableText.updateText(): text '" + keyText + "' couldn't be find. Localization manager has no Language loaded");
		}
		
	}

	void OnEnable()
	{
		LocalizationManager.getInstance().onLanguageChanged += onLanguageChanged;
	}
		
	void OnDisable()
	{
		LocalizationManager.getInstance().onLanguageChanged -= onLanguageChanged;
	}
		
	public void onLanguageChanged()
	{
		updateText();
	}
}
