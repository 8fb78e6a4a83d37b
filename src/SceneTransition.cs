/*
 * Base for scene transitions: subclasses implement OnEnter and OnExit, then call OnEnterFinished
 * or OnExitFinished, which raise the matching event when it has subscribers.
 */
using UnityEngine;

public abstract class SceneTransition : MonoBehaviour
 {
	public delegate void TransitionHandler();
	
	public abstract void OnEnter();
	public abstract void OnExit();
	
	public event TransitionHandler onEnterFinished;
	public event TransitionHandler onExitFinished;
	
	protected void OnEnterFinished()
	{
		if( onEnterFinished != null )
		{
			onEnterFinished();
		}
	}
	
	protected void OnExitFinished()
	{
		if( onExitFinished != null )
		{
			onExitFinished();
		}
	}
}
