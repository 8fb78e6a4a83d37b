/*
 * Runs a scene change behind a transition. A persistent loader object plays the transition's
 * enter, swaps to an empty scene, loads the target additively and asynchronously, plays the exit,
 * and then destroys itself and clears alreadyLoading, which blocks overlapping requests until
 * then.
 */
using UnityEngine;
using System.Collections;

public class LoadingScene : MonoBehaviour {
	
	public static bool alreadyLoading = false;

	private SceneTransition transition;
	
	public static string nextLevel = "scnSelectGame";

	void load(SceneTransition transition)
	{
		this.transition = transition;	
		//The scene transition have to be inside loadingScene object!
		DontDestroyOnLoad(this.gameObject);
		transition.onEnterFinished += startLoading;
		transition.OnEnter();
		
		DontDestroyOnLoad(transition);
		
		SoundManager.Instance.freeResources();
	}	
	

	void startLoading()
	{
		// Unsubscribing first keeps this from running again if the transition raises
		// onEnterFinished later.
		transition.onEnterFinished -= startLoading;
		//Co load the level and unload the current
		Application.LoadLevel("empty");
		StartCoroutine("LoadNextScene");
	}
	
	
	public IEnumerator LoadNextScene()
	{
		// Yielding the AsyncOperation resumes this coroutine only after the scene has loaded.
		AsyncOperation async = Application.LoadLevelAdditiveAsync(nextLevel);
		yield return async;
	
		//Play finish exit code
		transition.onExitFinished += finishAndFreeResources;
		transition.OnExit();
	}
	
	void finishAndFreeResources()
	{
		transition.onExitFinished -= finishAndFreeResources;
		Destroy(transition);	
		transition = null;
		
		Destroy(gameObject);
		
		Resources.UnloadUnusedAssets();

		alreadyLoading = false;
		
	}
	
	public static void loadScene(string _nextLevel)
	{
		if(!alreadyLoading)
		{
			//Load default skin
			loadScene(_nextLevel,Instantiate(Resources.Load("Transitions/DefaultTransition", typeof(GameObject))) as GameObject);
		}
	}

	public static void loadScene(string _nextLevel, GameObject _transitionType)
	{
		if(!alreadyLoading)
		{
			// The flag is set here and cleared only in finishAndFreeResources, so further requests
			// are ignored until the exit transition finishes.
			alreadyLoading = true;
			nextLevel = _nextLevel;
			LoadingScene loader = new GameObject("LoadingScene").AddComponent<LoadingScene>();
			//Attach the transition to the new GameObject
			_transitionType.transform.parent = loader.transform;
			
			loader.load(_transitionType.GetComponent<SceneTransition>());	
		}
	}
}
