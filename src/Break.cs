/*
 * Handles a power-up or breaker that balls pass through. A breaker shows its ObjectBreak beam
 * across the row or column for 0.05 seconds. Every hit calls CheckForDeleting, which pulses the
 * object to 1.2 scale. Disable then polls every 0.2 seconds until GameManager.canDeletePowerUpsNow
 * is true, and the object then shrinks to 0 and deactivates.
 */
using UnityEngine;
using System.Collections;

public class Break : MonoBehaviour {


	public enum BreakType {None, Horizontal, Vertical}
	public BreakType breaktype = BreakType.None;
	float disableTime;
	public GameObject Parent;
	public int disableCount = 0;
	public int targetDisableCount;

	Vector3 startScale;
	public GameObject ObjectBreak;
	float targetScaleValue;

	void Start()
	{
		disableTime = 0.05f;
		disableCount = 0;

		if(ObjectBreak != null)
		{
			startScale = ObjectBreak.transform.localScale;
		}

		DisableObjectBreak();
		targetDisableCount = GameManager.instance.currentScore;
	}


	public void HorizontalBreak()
	{
		// The beam goes to world x 0 at this object's y so it spans the row. It is unparented
		// before showing so this object's scale pulse doesn't stretch it.
		ObjectBreak.transform.parent = null;
		ObjectBreak.transform.position = new Vector3(0f,gameObject.transform.position.y,0f);
		ObjectBreak.transform.parent = gameObject.transform;
		GameManager.instance.AudioEffect.PlayOneShot(GameManager.instance.Laser);
		disableCount ++;
		ObjectBreak.transform.parent = null;
		CheckForDeleting();
		ObjectBreak.SetActive(true);
		// After 0.05 seconds DisableObjectBreak reparents the beam, restores its scale and hides
		// it.
		Invoke("DisableObjectBreak", disableTime);
	}

	public void VerticalBreak()
	{
		ObjectBreak.transform.parent = null;
		ObjectBreak.transform.position = new Vector3(gameObject.transform.position.x,0f,0f);
		ObjectBreak.transform.parent = gameObject.transform;
		// The vertical beam sits at this object's x and is raised one unit.
		ObjectBreak.transform.position += Vector3.up*1f;
		GameManager.instance.AudioEffect.PlayOneShot(GameManager.instance.Laser);
		disableCount ++;
		ObjectBreak.transform.parent = null;
		CheckForDeleting();
		ObjectBreak.SetActive(true);
		Invoke("DisableObjectBreak", disableTime);
	}

	public void Scale(float value)
	{
		targetScaleValue = value;
		// Stopping all coroutines keeps a single scale animation running.
		StopAllCoroutines();
		StartCoroutine (ScaleObject ());
	}
	
	IEnumerator ScaleObject () {
		while (transform.localScale.x != targetScaleValue) {
			transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.one * targetScaleValue, 8f * Time.deltaTime);
			yield return null;
		}
		yield return null;
		
		// Only a target of 0 hides the object; other targets settle back to 1.
		if(transform.localScale.x == 0f)
		{
			gameObject.SetActive(false);
		}
		else
		{
			Scale(1f);
		}

	}

	public void CheckForDeleting()
	{
		Scale(1.2f);
		CancelInvoke("Disable");
		// Polling starts 1 second after each hit and repeats every 0.2 seconds; a new hit restarts
		// the wait.
		InvokeRepeating("Disable", 1f, 0.2f);
	}

	public void Disable()
	{
			if (GameManager.instance.canDeletePowerUpsNow) {
					Scale(0f);
					CancelInvoke ("Disable");
			}
	}

	public void DisableObjectBreak()
	{
		if(ObjectBreak != null)
		{
			ObjectBreak.transform.parent = gameObject.transform;
			ObjectBreak.transform.localScale = startScale;
			ObjectBreak.SetActive(false);
		}
	}
	
	void Update()
	{
	}
}
