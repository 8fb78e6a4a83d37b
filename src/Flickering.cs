/*
 * Makes a character blink: at random intervals of 1.5 to 6 seconds it shows the eyelid object for
 * 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class Flickering : MonoBehaviour {
	private float actualTime;
	private float maxTime;
	public GameObject parpado;
	// Use this for initialization
	void Awake () {
		maxTime = Random.Range(1.5f, 6.0f);
		parpado.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update () {
		actualTime += Time.deltaTime;
		// Blinks only while this object is active, and a new random interval is drawn after each
		// blink.
		if (actualTime > maxTime && gameObject.active){
			StartCoroutine(hideEyelidCoroutine());
			parpado.SetActiveRecursively(true);
	        maxTime = Random.Range(1.5f, 6.0f);
	        actualTime = 0.0f;
		}
	}
	
	private IEnumerator hideEyelidCoroutine()
    {
		yield return new WaitForSeconds(0.10f);
		parpado.SetActiveRecursively(false);
    }
}
