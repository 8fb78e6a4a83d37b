/*
 * Holds the persistent player data that DataSerializer writes as XML: purchase flag, help-screen
 * count, per-level scores, sound settings and first play date.
 */
using UnityEngine;
using System;

public class GameState{

	public class LevelData{
		public int score;
		public int rank;
	}

	/// <summary>
	/// Field initializers run first, so the array exists; each slot gets its own LevelData.
	/// </summary>
	public GameState(){
		for (int i=0; i<LevelDataList.Length; i++){
			LevelDataList[i] = new LevelData();
		}
	}
	
	public bool HasPurchasedGame;
	public int HelpScreenCounter;
	/// <summary>
	/// One extra slot holds eLevelNone.
	/// </summary>
	public LevelData[] LevelDataList = new LevelData[(int)Blackboard.eLevelId.eLevelCount+1];
	public bool SoundOn = true;
	public bool MusicOn = true;
	public bool FirstExecution = true;
	public DateTime FirstPlayedDate = new DateTime(2012, 1, 1);
	
	/// <summary>
	/// Indexes directly, so an id outside the array throws.
	/// </summary>
	public LevelData GetLevelData(int levelId){
		return LevelDataList[levelId];
	}
}
