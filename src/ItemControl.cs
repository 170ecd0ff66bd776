/*
 * Spawns a new falling item of one of three kinds on each ItemEnable call, destroys items when
 * asked, and runs a timer that hides the six combo-area sprites. LineDisable hides them and adds
 * three seconds; Update counts the timer down each frame and, once it is zero or below, shows the
 * sprites again through LineEnable, which also resets the timer to zero.
 */
using UnityEngine;
using System;

public class ItemControl : MonoBehaviour {
	private string itemType;
	private float comboAreaDisabledTime;
	private AudioClip[] sfxClips;

	// Use this for initialization
	void Start () {
		comboAreaDisabledTime = 0;

		// Sfx Clips
		sfxClips = new AudioClip[2];
		sfxClips[0] = Resources.Load<AudioClip>("Sounds/SFX/Get Diamond");
	}
	
	// Update is called once per frame
	void Update () {
		if (comboAreaDisabledTime > 0) {
			comboAreaDisabledTime -= Time.deltaTime;
		} else {
			LineEnable ();
		}
	}
 
	// Get Effect
	public void GetEffect(Vector2 position) {
		GameObject effectObject = Instantiate (Resources.Load ("Prefabs/GetEffect")) as GameObject;
		effectObject.transform.parent = this.transform;
		effectObject.transform.localPosition = position;
	}

	// Get Sfx
	public void GetSFX(string type) {
		if (Convert.ToBoolean (ScenesManager.effectOnOff)) {
			switch (type) {
			case "Item":
				GetComponent<AudioSource> ().PlayOneShot (sfxClips [0]);
				break;
			default:
				break;
			}
		}
	}

	// Item Enable
	public void ItemEnable() {
		// The int Range excludes 11, giving 1 to 10: 1 to 4 (40%) Reverse, 5 to 7 (30%) Random, 8
		// to 10 (30%) LineDel.
		int random = UnityEngine.Random.Range(1, 11);
		float xPos = 0;
		if (random >= 1 && random <= 4) {
			this.itemType = "Reverse";
			xPos = UnityEngine.Random.Range(-1.5f, 1.5f);
		}
		if (random >= 5 && random <= 7) {
			this.itemType = "Random";
			xPos = UnityEngine.Random.Range(-1.5f, 1.5f);
		}
		if (random >= 8 && random <= 10) {
			this.itemType = "LineDel";
			// LineDel items may appear across -2.85 to 2.85; the other two kinds stay within 1.5
			// of the centre.
			xPos = UnityEngine.Random.Range(-2.85f, 2.85f);
		}

		// Items are not pooled: each call instantiates Prefabs/Item_ plus the type, and
		// ItemDisable destroys the object.
		GameObject itemObject = Instantiate (Resources.Load(string.Format("Prefabs/Item_{0}", itemType))) as GameObject;
		itemObject.transform.parent = this.transform;
		itemObject.transform.localPosition = new Vector2 (xPos, 6.85f);
	}

	// Item Disable
	public void ItemDisable (GameObject itemObject) {
		Destroy (itemObject);
	}

	// Line Enable
	public void LineEnable() {
		comboAreaDisabledTime = 0.0f;
		for (int i = 0; i < 6; i++) {
			ScenesManager.comboAreaSprites [i].enabled = true;
		}
	}

	// Line Disabled
	public void LineDisable() {
		// Added rather than set, so pickups stack: one at 3 s plus another 1 s later leaves 5 s.
		comboAreaDisabledTime += 3.0f;
		for (int i = 0; i < 6; i++) {
			ScenesManager.comboAreaSprites[i].enabled = false;
		}
	}
}
