/*
 * Loads UI strings for one language from a text asset in Resources, with columns delimited by
 * TextFileSplitter, and serves lookups by key. The first row names one upper-case language per
 * column, and each later row holds a key followed by its translations. LoadLanguage picks the
 * column that matches the requested language, fills a static table, and then raises
 * onLanguageChanged so that label components refresh. Lookups fall back to the key when a
 * translation is missing or empty.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class LocalizationManager : ScriptableObject
{
	public SystemLanguage defaultLanguage = SystemLanguage.English;
	
	public delegate void LanguageChangedHandler();
	public event LanguageChangedHandler onLanguageChanged;
	
	public string PathOnResources = "Localization/";
	public string TextFileName = "texts";
	public string TextFileSplitter = ";";

	/// <summary>
	/// These fields are static, so the loaded state is shared and survives even if the singleton
	/// instance is recreated.
	/// </summary>
	private static string currentLanguage = null;
	private static int currentLanguageIndex = 0;
	
	private static Hashtable textTable = null;
	
	private static LocalizationManager m_instance;

	public static LocalizationManager getInstance()
	{
		if (m_instance == null)
		{
			 m_instance = ScriptableObject.CreateInstance<LocalizationManager>();
		}
		return m_instance;
	}
	
	public bool LoadLanguage(SystemLanguage language)
	{
		bool loaded = false;
		
		// A reload happens when the requested name differs from the stored one or the table is
		// empty. Otherwise nothing is read and false is returned, even though the language is
		// already in place.
		string strLanguage = System.Enum.GetName(typeof(SystemLanguage), language);
		// Load language if is necessary
		if ((currentLanguage != strLanguage) || (!hasLanguageLoaded()))
		{
			Logger.Log("LocalizationManager.LoadLanguage(" + strLanguage + "): Loading new language");
			currentLanguage = strLanguage;
			
			string path = PathOnResources + TextFileName;
			TextAsset resource = (TextAsset)Resources.Load(path, typeof(TextAsset));
			
			if (resource == null)
			{
				Logger.LogError("LocalizationManager.LoadLanguage(" + currentLanguage + "): " + path + " file not found");
				return loaded;
			}
			
			// Create textTable if not exist
			if (textTable == null)
			{
				textTable = new Hashtable();
			}
			
			// Clear localization texts table
			Logger.Log("LocalizationManager.LoadLanguage(" + strLanguage + "): Cleaning localization texts table");
			textTable.Clear();
			
			// Set language index
			StringReader reader = new StringReader(resource.text);
			string line;
			bool find_languageindex = false;
			if ((line = reader.ReadLine()) != null)
			{
				// Each character of TextFileSplitter acts as a separator and there is no quoting,
				// so texts cannot contain it.
				string[] args = line.Split(TextFileSplitter.ToCharArray());
				currentLanguageIndex = 0;
				for(int i = 0; i < args.Length; i++)
				{
					Logger.Log("LocalizationManager.LoadLanguage(" + strLanguage + "): " + currentLanguageIndex + " " + args[currentLanguageIndex] + " == " + currentLanguage.ToUpper() + " ??");
					// Headers are matched against the upper-cased enum name. For Spanish with the
					// header 'KEY;ENGLISH;SPANISH', the index becomes 2. The first column is
					// compared too.
					if (args[currentLanguageIndex] == currentLanguage.ToUpper())
					{
						Logger.Log("LocalizationManager.LoadLanguage(" + strLanguage + "): '" + currentLanguage.ToUpper() + "' found on localization file");
						find_languageindex = true;
						break;
					}
					currentLanguageIndex++;
				}
			}
			
			// Fill localization texts table, if current language index was found
			if (find_languageindex)
			{
				Logger.Log("LocalizationManager.LoadLanguage(" + strLanguage + "): Filling localization texts table");
				while (true)
				{
					string key;
					
					string line_text = reader.ReadLine();
					if (line_text != null)
					{
						// A row with fewer columns than the language index gets an empty text.
						string[] args = line_text.Split(TextFileSplitter.ToCharArray());
						key = args[0];
						// When a key is duplicated, the text from the first row is kept.
						if (textTable.ContainsKey(key))
						{
							Logger.LogWarning("LocalizationManager.LoadLanguage(" + strLanguage + "): Duplicated key '" + key + "' on language: " + currentLanguage.ToUpper());
						}
						else
						{
							string translated_Text = currentLanguageIndex < args.Length ? args[currentLanguageIndex] : string.Empty;
							textTable.Add(key, translated_Text);
						}
					} 
					else 
					{
						// Success is reported only on reaching end of file with the column found.
						// A missing column returns false with the table already cleared.
						loaded = true;
						break;
					}
				} 
				
				Logger.Log("LocalizationManager.LoadLanguage(" + strLanguage + "): Localization texts table completed");
				
				// Language changed event
				if(onLanguageChanged != null)
				{
					onLanguageChanged();
				}
			}
			
			reader.Close();
			resource = null;
			Resources.UnloadUnusedAssets();
			
			return loaded;
		} 
		else 
		{ 
			return loaded; //If actual language is requested, there is no need to reload.
		}
	}
	
	public bool LoadLanguage(string _language)
	{
		SystemLanguage language;
		_language = _language.ToLower();
		// Two-letter codes and English names map to five languages, matched case-insensitively.
		// Any other input falls back to English, so 'PT' loads English.
		switch (_language)
		{
			case "es":
			case "spanish":
				language = SystemLanguage.Spanish;
			break;
			
			case "en":
			case "english":
				language = SystemLanguage.English;
			break;
			
			case "fr":
			case "french":
				language = SystemLanguage.French;
			break;
			
			case "de":
			case "german":
				language = SystemLanguage.German;
			break;
			
			case "it":
			case "italian":
				language = SystemLanguage.Italian;
			break;
			
			default:
				language = SystemLanguage.English;
			break;
		}
		
		return LoadLanguage(language);
	}
	
	public void forcedLoadLanguageEvent()
	{
		// Raises the event without reloading, so that listeners reapply their texts.
		if(onLanguageChanged != null)
		{
			onLanguageChanged();
		}
	}

	public string NormalizeLanguage(string _language)
	{
		SystemLanguage language;
		_language = _language.ToLower();
		switch (_language)
		{
			case "es":
			case "spanish":
				language = SystemLanguage.Spanish;
			break;
			
			case "en":
			case "english":
				language = SystemLanguage.English;
			break;
			
			case "fr":
			case "french":
				language = SystemLanguage.French;
			break;
			
			case "de":
			case "german":
				language = SystemLanguage.German;
			break;
			
			case "it":
			case "italian":
				language = SystemLanguage.Italian;
			break;
			
			default:
				language = SystemLanguage.English;
			break;
		}
		
		// Returns the enum name, so 'DE' gives 'German', with the same English fallback as
		// LoadLanguage(string).
		return language.ToString();
	}
	
	public bool hasLanguageLoaded() {
		// A file with a header but no rows leaves the table empty, so this reports false even
		// after such a load.
		if ((textTable != null) && (textTable.Count > 0))
		{
			return true;
		} 
		else
		{
			return false;
		}
	}
	
	public string getLanguageLoaded()
	{
		return currentLanguage;
	}
	
	// Get localized language
	public string GetText(string key)
	{
		if(hasLanguageLoaded()) {
			
			if (textTable.ContainsKey(key))
			{
				string auxText = (string) textTable[key];
				if (auxText == string.Empty)
				{
					return key; 	// Return key text if the translation is empty
				}
				else {
					return auxText; // Return valid content
				}
			} else {
				return key; // Return key text if the string is not in the text table
			}
		}
		else {
			return string.Empty;
		}
	}
	
	// Count lines
	public int GetTextLines(string key)
	{
		if (textTable != null)
		{
			if (textTable.ContainsKey(key))
			{
				// Counts '|'-separated segments: 'a|b|c' gives 3, an empty translation gives 1,
				// and an unknown key or no table gives 0.
				string[] content = ((string)textTable[key]).Split ( new char[] { '|' } );
				return content.Length;
			}
			else
			{
				return 0;
			}
		}
		else
		{
			return 0;
		}
	}
	
	public string replaceTextTag(string _text, string _tag, string _tagText)
	{
		string modifiedText = _text;
		// Replace substitutes every occurrence. When the tag is absent, the text comes back
		// unchanged after a warning.
		if (modifiedText.Contains(_tag))
		{
			modifiedText = modifiedText.Replace(_tag, _tagText);
		}
		else
		{
			Logger.LogWarning("LocalizationManager.replaceTextTag(" + _text + ", " + _tag + ", " + _tagText + "): Text not contain tag '" + _tag + "'");
		}
		return modifiedText;
	}
}
