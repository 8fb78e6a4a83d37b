/*
 * Forwards messages to Unity's console only while Blackboard.debug is on and Blackboard.logLevel
 * is at or below the message's severity. With WARNINGS, Log is suppressed while warnings and
 * errors still print.
 */
using UnityEngine;

public class Logger : ScriptableObject
{
	public enum LogLevel
	{
		ALL = 0,		// Everything
		WARNINGS = 1,	// Only warnings (and errors)
		ERRORS = 2		// Only errors
	};
	
	public static void Log(string _message)
	{
		if(Blackboard.debug && Blackboard.logLevel <= LogLevel.ALL)
		{
			Debug.Log(_message);
		}
	}
	public static void LogWarning(string _message)
	{
		if(Blackboard.debug && Blackboard.logLevel <= LogLevel.WARNINGS)
		{
			Debug.LogWarning(_message);
		}
	}
	public static void LogError(string _message)
	{
		if(Blackboard.debug && Blackboard.logLevel <= LogLevel.ERRORS)
		{
			Debug.LogError(_message);
		}
	}
}
