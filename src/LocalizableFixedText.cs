/*
 * Shows a localized string on a FixedText label. It refreshes on Start, when its key changes, and
 * whenever the language changes while the component is enabled.
 */
using UnityEngine;

public class LocalizableFixedText : MonoBehaviour {
	
	public string keyText;

	private FixedText cachedText;
	
	public bool deactivateOnNotFound = true;
		
	private void Awake() 
	{
		// FixedTextMesh is tried first and FixedSpriteFont second, and whichever is found is
		// cached as the FixedText that updateText writes to.
		cachedText = GetComponent<FixedTextMesh>();
		
		if (cachedText == null)
		{
			cachedText = GetComponent<FixedSpriteFont>();
			
			if (cachedText == null)
			{
				Logger.LogError("LocalizableFixedText.Awake(): FixedText couldn't be find on '" + gameObject.name + "'.");
			}
		}
	}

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
			cachedText.text = LocalizationManager.getInstance().GetText(keyText);
			cachedText.updateScale();
		} 
		else
		{
			Logger.LogWarning("LocalizableFixedText.updateText(): text '" + keyText + "' couldn't be find. Localization manager has no Language loaded");
		}
	}
	
	void OnEnable()
	{
		// The subscription is tied to the enabled period, so only enabled labels are refreshed by
		// language changes.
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
