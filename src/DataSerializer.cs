/*
 * Persists a GameState as a UTF-8 XML file under the persistent data path. Load reads and
 * deserializes it, falls back to a fresh GameState when the file is missing or not a GameState
 * document, and pads LevelDataList to one slot per level id including eLevelNone. Save serializes
 * the whole state and replaces the file's contents.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;

public class DataSerializer
{
	private static string currentFilePath = Application.persistentDataPath + "/zombiebrain.sav";
	
	public static void Save(GameState gameContainer)
	{
		Save(gameContainer, currentFilePath);
	}
	
	/// <summary>
	/// In debug builds with UnlockAllLevels set, the loaded state is marked as purchased on every
	/// load.
	/// </summary>
	public static void Load(out GameState gameState)
	{
		Load(out gameState, currentFilePath);
		if(Blackboard.debug && Blackboard.UnlockAllLevels){
			gameState.HasPurchasedGame = true;
		}
	}

	private static void Save(GameState gameState, string filePath)
	{
		// FileMode.Create creates or truncates the file; the handle is closed at once, and the
		// text is then written through a separate FileInfo writer that deletes and recreates the
		// file.
		Stream _stream = File.Open(filePath, FileMode.Create);
		
		if(_stream!=null)
		{
			_stream.Close();
			
			string serializedString = DataSerializer.SerializeObject(gameState);
			
			
			FileInfo file = new FileInfo(filePath);
			StreamWriter sw;
			
			if (!file.Exists) {
				sw = file.CreateText();
			}else {
				file.Delete();
				sw = file.CreateText();
			}
			
			sw.Write(serializedString);
			sw.Close();
		}
	}
	
	private static void Load(out GameState gameState, string filePath)
	{
		// Returned unchanged when no save file exists.
		gameState = new GameState();
		
		if (System.IO.File.Exists(filePath)){
			StreamReader sr = File.OpenText(filePath);
			
			if(sr!=null)
			{
				String dataString = sr.ReadToEnd();
				sr.Close();
				
				// A save that is not a GameState document makes the serializer throw
				// InvalidOperationException; other exceptions reach the caller.
				try{
				gameState = (GameState)DataSerializer.DeserializeObject(dataString);
				}catch (InvalidOperationException){
					Debug.Log("Savegame is broken, creating a new one");
					gameState = new GameState();
				}
			}
		}
		
		//ensure compatibility with old savegames, even if I'm not sure if not
		int loadedIndices = gameState.LevelDataList.Length;
		int maxIndices = (int)Blackboard.eLevelId.eLevelCount+1; //eLevelCount +1 by the eLevelNone
		// Only shorter arrays are padded; longer ones are kept as they are. A save with 10 entries
		// gets a 13-slot array: entries 0–9 are copied over and 10–12 keep fresh LevelData
		// objects.
		if(loadedIndices < maxIndices){
			//cannot resize a static array at runtime, but do it manually
			GameState.LevelData[] levelDataList = new GameState.LevelData[maxIndices];
			// Every slot is filled before the copy so that slots past the loaded length are never
			// null.
			for(int i=0; i<levelDataList.Length; i++){
				levelDataList[i] = new GameState.LevelData();
			}
			Array.Copy(gameState.LevelDataList, levelDataList, loadedIndices);
			gameState.LevelDataList = levelDataList;
		}
	}
	
	private static string SerializeObject (object pObject) 
	{
		MemoryStream memoryStream = new MemoryStream();
		// The serializer is built for GameState whatever object is passed in.
		XmlSerializer xs = new XmlSerializer(typeof(GameState));
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
		
		xs.Serialize(xmlTextWriter, pObject);
		memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
		string xmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
		return xmlizedString;
	}
	
	/// <summary>
	/// Throws InvalidOperationException when the text is not a valid GameState document, which Load
	/// catches.
	/// </summary>
	private static object DeserializeObject (string pXmlizedString)
	{
		XmlSerializer xs = new XmlSerializer(typeof(GameState));
		MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
		return xs.Deserialize(memoryStream); 
	}
	
	private static String UTF8ByteArrayToString(Byte[] data)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		String str = encoding.GetString(data);
		return str;
	}
	
	private static Byte[] StringToUTF8ByteArray(String data)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		Byte[] byteArray = encoding.GetBytes(data);
		return byteArray;
	}

}
