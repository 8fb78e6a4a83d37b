/*
 * Shows the end-of-level score popup. Launch hides the HUD's pause menu and its retry and menu
 * buttons, activates this object and runs a coroutine that counts the score up, plays the popup
 * tween and, after a delay, shows the new-record banner and then blood splashes one at a time. The
 * retry and exit buttons are wired only while the object is enabled. Retry hands control back to
 * the playing state and restores the HUD buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FinalScores : MonoBehaviour {
	public GameObject newRecord;
	public GameObject popup;
	
	public exSpriteFont newRecordText;
	public exSpriteFont finalScoresValue;
	
	public GameObject[] bloodSplashs;
	public ParticleController[] bloodEmitters;
	
	public SpriteButton retryButton;
	public SpriteButton exitButton;
	
	public Hud hud;
	
	public AudioClip finalScoresLaunch;
	public AudioClip bestRecordAppearSound;
	public AudioClip bestRecordScreamSound;
	public AudioClip splashSound;
	
	private Vector3 originalPosition;
	
	void Awake()
	{
		if(hud == null)
		{
			Logger.LogError("hud var must be assigned to FinalScores component");
		}

		// The start position is stored before deactivating, so that Retry can put the object back
		// there.
		originalPosition = transform.position;
		gameObject.SetActiveRecursively(false);
	}

    /// <summary>
    /// Handlers are attached on enable and removed on disable, so the buttons act only while the
    /// popup is shown and are never subscribed twice.
    /// </summary>
    private void OnEnable()
    {
        retryButton.onTouch += Retry;
        exitButton.onTouch += Exit;
    }

    private void OnDisable()
    {
        retryButton.onTouch -= Retry;
        exitButton.onTouch -= Exit;
    }

	public void Launch(int scores, int bestRecord)
    {
		hud.m_pauseMenuObject.SetActiveRecursively(false);
		hud.m_hudRetyButtonObject.SetActiveRecursively(false);
		hud.m_hudMenuButtonObject.SetActiveRecursively(false);
		
		// The object is activated before StartCoroutine, because Unity cannot start a coroutine on
		// an inactive GameObject.
		gameObject.SetActiveRecursively(true);
		
		popup.SetActiveRecursively(false);

        StartCoroutine(LaunchCoroutine(scores, bestRecord));
	}
	
	private IEnumerator LaunchCoroutine(int scores, int bestRecord)
	{
		SoundManager.Instance.Play2DSound(finalScoresLaunch);
		
		// The count-up runs alongside this coroutine, taking 1.5 seconds.
		StartCoroutine(incrementPoints(1.5f, scores, finalScoresValue));
        // The previous best is shown first and is replaced by the new score only if a record is
        // set.
        newRecordText.text = "" + bestRecord;
		popup.SetActiveRecursively(true);
		
		// The splashes are hidden here so that the loop at the end can reveal them one by one.
		foreach(GameObject splash in bloodSplashs)
		{
			splash.SetActiveRecursively(false);
		}
		
		iTweenEvent.GetEvent(popup, "In1").Play();
		yield return new WaitForSeconds(2.2f);
		
		// A score equal to the previous best does not count as a new record.
		if(scores > bestRecord)
        {
			newRecord.SetActiveRecursively(true);
			iTweenEvent.GetEvent(newRecord, "In").Play();
			
			SoundManager.Instance.Play2DSound(bestRecordAppearSound, 1, 0.1f);
			SoundManager.Instance.Play2DSound(bestRecordScreamSound, 1, 0.2f);
			
			newRecordText.text = "" + scores;
			
			foreach(ParticleController emitter in bloodEmitters)
			{
				emitter.Activate(true);
			}
		}
		
		// Each splash appears 0.05 seconds after the previous one, with its own sound.
		foreach(GameObject splash in bloodSplashs)
		{
			yield return new WaitForSeconds(0.05f);
			SoundManager.Instance.Play2DSound(splashSound);
			
			splash.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Counts from 0 to points in steps of time/0.05. With time 1.5 and points 300 there are 30
	/// intervals of 10, so 10 to 290 show 0.05 seconds apart and then the exact 300. When points is
	/// 0 the loop is skipped and only the final value and the pulse are shown.
	/// </summary>
	IEnumerator incrementPoints(float time, float points, exSpriteFont text)
    {
		float intervals = time/0.05f;
		float jump = points/intervals;
		float actualValue = 0;
		
		text.text = "" + 0;
		
		while(actualValue < points)
        {
			actualValue += jump;
			if(actualValue < points)
            {
				text.text = "" + (int)actualValue;
				yield return new WaitForSeconds(0.05f);
			}
		}
		
		text.text = "" + points;
		
		// The scale pulse grows the label to 1.2 and, after a 0.2-second delay, shrinks it back to
		// 1.
		iTween.ScaleTo(text.gameObject, iTween.Hash("scale", Vector3.one*1.2f, "time", 0.1f));
		iTween.ScaleTo(text.gameObject, iTween.Hash("scale", Vector3.one*1.0f, "time", 0.1f, "delay", 0.2f));
	}
	
	private void Retry(DeviceInput touchInfo){
		hud.m_playingState.Retry();
		
		transform.position = originalPosition;
		gameObject.SetActiveRecursively(false);
		
		// Only the pause menu and retry button are restored here; the menu button is not
		// reactivated.
		hud.m_pauseMenuObject.SetActiveRecursively(true);
		hud.m_hudRetyButtonObject.SetActiveRecursively(true);
	}
	
	private void Exit(DeviceInput touchInfo){
		hud.m_playingState.Exit();
	}
}
