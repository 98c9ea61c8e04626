/*
 * Runs one shop entry for a ball sprite, showing a price and lock until that entry is unlocked.
 * Unlocks and the chosen sprite are stored in PlayerPrefs, and entry 0 needs no unlock. A failed
 * unlock pulses the lock icon up to 1.2 and back to 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class ShopSet : MonoBehaviour {

	public Image BallColor;
	public Image Selected;
	public Text NumberOfCoinsRequiredToUnlockText;
	public GameObject LockedObject;
	public int numberOfBallColor;
	public int NumberOfCoinsRequiredToUnlock;

	float targetScaleValue;
	// Use this for initialization
	void Start () {
		BallColor.sprite = GameManager.instance.BallSprites[numberOfBallColor];
		// Unlock state lives under a key built from the index; a missing key reads as 0, so every
		// entry other than 0 starts locked.
		if(numberOfBallColor != 0 && PlayerPrefs.GetInt("is"+numberOfBallColor+"unlocked")==0) {
			NumberOfCoinsRequiredToUnlockText.text = string.Empty + NumberOfCoinsRequiredToUnlock;
			LockedObject.SetActive(true);
			Selected.enabled = false;
		}
	}
	public void SelectThisBall () {
		if(numberOfBallColor == 0) {
			GameManager.instance.ResetSelectedInShopScreen();
			Selected.enabled = true;
			PlayerPrefs.SetInt("selectedSprite",numberOfBallColor);
		}
		else {if(PlayerPrefs.GetInt("is"+numberOfBallColor+"unlocked")==1) {
			GameManager.instance.ResetSelectedInShopScreen();
			LockedObject.SetActive(false);
			Selected.enabled = true;
			PlayerPrefs.SetInt("selectedSprite",numberOfBallColor);
			}
		}
	}
	public void UnlockThisBall () {
		if(PlayerPrefs.GetInt("is"+numberOfBallColor+"unlocked")==0) {
			if(GameManager.instance.numberOfCoins >= NumberOfCoinsRequiredToUnlock) {
				GameManager.instance.ResetSelectedInShopScreen();
				// Coins are deducted and saved before the unlock flag is written, and a purchase
				// also selects this ball.
				GameManager.instance.numberOfCoins -= NumberOfCoinsRequiredToUnlock;
				PlayerPrefs.SetInt("numberOfCoins", GameManager.instance.numberOfCoins);
				GameManager.instance.NumberOfCoinsText.text = string.Empty + GameManager.instance.numberOfCoins;
				PlayerPrefs.SetInt("is"+numberOfBallColor+"unlocked",1);

				LockedObject.SetActive(false);
				Selected.enabled = true;
				
				PlayerPrefs.SetInt("selectedSprite",numberOfBallColor);

			}
			else {
				ScaleLock(1.2f);
			}
		}
		else {
			// Tapping unlock on an entry that is already bought also pulses the lock.
			ScaleLock(1.2f);
		}
	}
	public void ScaleLock(float value) {
		print (value);
		targetScaleValue = value;
		// Coroutines started by name can be stopped by name, so a new pulse restarts from the
		// current scale instead of two running at once.
		StopCoroutine("ScaleObject");
		StartCoroutine("ScaleObject");
	}
	IEnumerator ScaleObject () {
		while (LockedObject.transform.localScale.x != targetScaleValue) {
			LockedObject.transform.localScale = Vector3.MoveTowards (LockedObject.transform.localScale, Vector3.one * targetScaleValue, 8 * Time.deltaTime);
			yield return null;
		}
		yield return null;
		// Once the target is reached, another call aims back at 1; at 8 units per second, growing
		// from 1 to 1.2 takes 0.025 s.
		if(LockedObject.transform.localScale.x != 1) {
			ScaleLock(1);
		}

	}
	// Update is called once per frame
	void Update () {
	
	}
}
