/*
 * Keeps fixed pools of fifteen coins and three diamonds, all created hidden at the top at start,
 * plus a list of free pool indices for each. The Enable methods take a random free index, show
 * that object at a random x along the top and drop the index from the list. Disable (a miss) and
 * Add (a pickup) park the object back at the top, hide it and return its index, read back from the
 * object's name. Add also spawns an effect, may play a sound, raises the counters and refreshes
 * the on-screen count. Start must run before the others, since it builds the pools and lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CoinControl : MonoBehaviour {
	private GameObject[] coins;
	private GameObject[] diamonds;
	public List<int> coinList;
	public List<int> diamondList;
	private AudioClip[] sfxClips;

	void Start () {
		// Coin
		coins = new GameObject[15];
		for (int i = 0; i < 15; i++) {
			coins [i] = Instantiate (Resources.Load ("Prefabs/Coin")) as GameObject;
			// The number after Coin_ is how CoinDisable and CoinAdd find the pool slot again, so
			// names must keep the form Coin_N.
			coins [i].name = string.Format ("Coin_{0}", i);
			coins [i].transform.parent = this.transform;
			// 6.85 is the top edge; Coin and Diamond hand objects back once y falls to -6.85 or
			// below.
			coins [i].transform.localPosition = new Vector2 (0.0f, 6.85f);
			coins [i].SetActive (false);
		}

		// Coin List
		coinList = new List<int> ();
		// An index is in coinList while its coin is hidden; it leaves when spawned and returns
		// when missed or collected.
		for (int i = 0; i < 15; i++) {
			coinList.Add (i);
		}

		// Diamond
		diamonds = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			diamonds [i] = Instantiate (Resources.Load ("Prefabs/Diamond")) as GameObject;
			diamonds [i].name = string.Format ("Diamond_{0}", i);
			diamonds [i].transform.parent = this.transform;
			diamonds [i].transform.localPosition = new Vector2 (0.0f, 6.85f);
			diamonds [i].SetActive (false);
		}

		// Diamond List
		diamondList = new List<int> ();
		for (int i = 0; i < 3; i++) {
			diamondList.Add (i);
		}

		// Sfx Clips
		sfxClips = new AudioClip[2];
		sfxClips[0] = Resources.Load<AudioClip>("Sounds/SFX/Get Coin");
		sfxClips[1] = Resources.Load<AudioClip>("Sounds/SFX/Get Diamond");
	}

	// Get Effect
	public void GetEffect(Vector2 position) {
		GameObject effectObject = Instantiate (Resources.Load ("Prefabs/GetEffect")) as GameObject;
		effectObject.transform.parent = this.transform;
		effectObject.transform.localPosition = position;
	}

	// Get Sfx
	private void GetSFX(string type) {
		// Sounds play only when the effect setting converts to true; a type other than Coin or
		// Diamond plays nothing.
		if (Convert.ToBoolean (ScenesManager.effectOnOff)) {
			switch (type) {
			case "Coin":
				GetComponent<AudioSource> ().PlayOneShot (sfxClips [0]);
				break;
			case "Diamond":
				GetComponent<AudioSource> ().PlayOneShot (sfxClips [1]);
				break;
			default:
				break;
			}
		}
	}

	// Coin Enable
	public void CoinEnable() {
		// With all fifteen coins already on screen the request is dropped instead of growing the
		// pool.
		if (coinList.Count == 0) {
			return;
		}
		// The int overload of Range excludes its upper bound, so with 4 free indices it picks list
		// position 0 to 3.
		int listIndex = coinList [UnityEngine.Random.Range(0, coinList.Count)];
		float xPos = UnityEngine.Random.Range(-2.85f, 2.85f);
		coins [listIndex].SetActive (true);
		coins [listIndex].transform.localPosition = new Vector2 (xPos, 6.85f);
		// Remove takes out the index value itself, not the entry at the picked position.
		coinList.Remove (listIndex);
	}

	// Coin Disable(Miss)
	public void CoinDisable (GameObject coinObject) {
		// Stripping Coin_ from Coin_12 leaves 12; a name whose remainder is not a number makes
		// Parse throw.
		int listIndex = Int32.Parse (coinObject.name.Replace("Coin_", string.Empty));
		coinObject.transform.localPosition = new Vector2 (0, 6.85f);
		coinList.Add (listIndex);
		coinObject.SetActive (false);
	}

	// Coin Add(Get)
	public void CoinAdd (GameObject coinObject) {		
		GetEffect (coinObject.transform.localPosition);
		GetSFX ("Coin");

		int listIndex = Int32.Parse (coinObject.name.Replace("Coin_", string.Empty));
		coinObject.transform.localPosition = new Vector2 (0, 6.85f);
		coinList.Add (listIndex);
		coinObject.SetActive (false);

		// Add Coin
		CharController.currentCoin += 10;
		// Each coin adds 10 both to the count shown for this run and to the total passed to the
		// coin achievement.
		Global.COIN += 10;

		// Update Display
		ScenesManager.gameCoinText.text = string.Format ("{0:#,###0}", CharController.currentCoin);
		ScenesManager.gpgsActivation.UnlockAchievement("coin", Global.COIN);
	}

	// Diamond Enable
	public void DiamondEnable() {
		if (diamondList.Count == 0) {
			return;
		}
		// Same scheme as CoinEnable, over the three-slot diamond pool.
		int listIndex = diamondList [UnityEngine.Random.Range(0, diamondList.Count)];
		float xPos = UnityEngine.Random.Range(-2.85f, 2.85f);
		diamonds [listIndex].SetActive (true);
		diamonds [listIndex].transform.localPosition = new Vector2 (xPos, 6.85f);
		diamondList.Remove (listIndex);
	}

	// Diamond Disable(Miss)
	public void DiamondDisable (GameObject diamondObject) {
		int listIndex = Int32.Parse (diamondObject.name.Replace("Diamond_", string.Empty));
		diamondObject.transform.localPosition = new Vector2 (0, 6.85f);
		diamondList.Add (listIndex);
		diamondObject.SetActive (false);
	}

	// Diamond Add(Get)
	public void DiamondAdd (GameObject diamondObject) {
		GetEffect (diamondObject.transform.localPosition);
		GetSFX ("Diamond");

		int listIndex = Int32.Parse (diamondObject.name.Replace("Diamond_", string.Empty));
		diamondObject.transform.localPosition = new Vector2 (0, 6.85f);
		diamondList.Add (listIndex);
		diamondObject.SetActive (false);

		// Add Diamond
		CharController.currentDiamond++;
		Global.DIAMOND++;

		// Update Display
		ScenesManager.gameDiamondText.text = string.Format ("{0:#,###0}", CharController.currentDiamond);
	}
}
