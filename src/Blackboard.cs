using UnityEngine;
using System;

public class Blackboard {

	public enum eLevelId {

		eLevel01,
		eLevel02,
		eLevel03,
		eLevel04,
		eLevel05,
		eLevel06,
		eLevel07,
		eLevel08,
		eLevel09,
		eLevel10,
		eLevel11,
		eLevel12,
		eLevelCount,
		eLevelNone

	};

	public static bool debug = false;
	public static bool loadingSceneShowResourcesBetweenScenes = false;
	public static Logger.LogLevel logLevel = Logger.LogLevel.ALL;
	public static bool pauseOnCollision = false;
	
	public static GameState	gameState = new GameState();
	public static PlayingState playingState = null;
	public static QualityManager qualityManager = null;

	public static bool	UnlockAllLevels = true;

	//Important variables needed for GamePLay
	private static bool	gameStateAlreadyLoaded = false;
	
	public static eLevelId activeGameLevel = eLevelId.eLevelNone;

	/// <summary>
	/// Loads from disk only on the first call; later calls keep the in-memory state. Ranks are
	/// zeroed on that load, but scores are kept.
	/// </summary>
	public static void LoadGame ()
	{
		if ( !gameStateAlreadyLoaded )
		{
			DataSerializer.Load(out gameState);
			gameStateAlreadyLoaded = true;
			foreach (GameState.LevelData data in gameState.LevelDataList){
				data.rank = 0;
			}
		}
	}
	
	public static void	SaveGame ()
	{
		DataSerializer.Save(gameState);
	}

	private static int unlockEachNDays = 3;
	private static int nLevelsToUnlock = 3;
		
	/*
	 * returns the level set unlock in the range[0;3]
	 * assuming that there're 12 levels, and the level set unlocks
	 * on 3 levels at a time 
	 */
	public static int	GetUnlockedLevelSet(){
		DateTime now = DateTime.Now;
		DateTime todayDate = new DateTime(now.Year, now.Month, now.Day);
		TimeSpan _difference = todayDate - gameState.FirstPlayedDate;
		
		// Whole days since first play, counted from midnight, cycle through 12 / nLevelsToUnlock =
		// 4 sets. For example, 7 days gives 7 / 3 = 2, and 13 days gives 4 % 4 = 0 again.
		int unlockLevelSetUnits = _difference.Days / unlockEachNDays;
		int unlockLevelSet = unlockLevelSetUnits % ((int)eLevelId.eLevelCount / nLevelsToUnlock);
		
		return unlockLevelSet;
	}
	
	public static void AddLocalNotificationNextUnlock(){
		DateTime now = DateTime.Now;
		DateTime todayDate = new DateTime(now.Year, now.Month, now.Day);
		TimeSpan _difference = todayDate - gameState.FirstPlayedDate;
		
		//get next day of set unlock
		int daysElapsedPositionInSet = _difference.Days % unlockEachNDays;
		// This is always 1 to unlockEachNDays, so on an unlock day the reminder is set 3 days
		// ahead, not for today.
		int nextUnlockInDays = unlockEachNDays-daysElapsedPositionInSet;
		DateTime nextUnlock = todayDate.AddDays(nextUnlockInDays);
		
		LocalNotificationsBinding.scheduleNotification("New levels unlocked!", string.Empty, nextUnlock.Day, nextUnlock.Month, nextUnlock.Year, 0, 0);
	}
	
	/*
	 * returns the set where the input level is
	 * level / nLevelsToUnlock, will give for 3 levels to unlock a set from 0..3
	 * */
	public static int GetLevelSet(int level){
		return level/nLevelsToUnlock;
	}
	
	public static int GetLevelLockedRemainingDays(int level){
		int levelSet = GetLevelSet(level);
		
		DateTime now = DateTime.Now;
		DateTime todayDate = new DateTime(now.Year, now.Month, now.Day);
		TimeSpan _difference = todayDate - gameState.FirstPlayedDate;
		int nSets = (int)eLevelId.eLevelCount/nLevelsToUnlock;
		
		//current level set
		int unlockLevelSet = GetUnlockedLevelSet();
		float levelSetDiff = levelSet-unlockLevelSet;
		
		// Sets behind the current one wrap forward, e.g. set 0 while set 2 is open gives -2 + 4 =
		// 2.
		if(levelSetDiff<0){
			levelSetDiff+=nSets;
		}
		
		//diff days on current set
		float totalDays = (float)_difference.TotalDays;
		
		//if this is true then that means that there were already an unlock set
		if(totalDays>=unlockEachNDays){
			totalDays-=_difference.Days/unlockEachNDays*unlockEachNDays;
		}
		
		float nextLevelUnlock = levelSetDiff*unlockEachNDays-totalDays;
		
		return (int)Math.Ceiling(nextLevelUnlock);
	}
}
