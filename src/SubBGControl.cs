/*
 * Holds a 6 by 6 grid of sub-background pieces, one row per stage, all created hidden at y 9, and
 * one list of free column indices shared by all stages. SubBGEnable shows a random free piece from
 * the row of subBGStage and removes its column; SubBGDisable parks the piece, hides it and puts
 * the column back, read from the last character of its name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubBGControl : MonoBehaviour {
	private GameObject[,] subBGs;
	public List<int> subBGList;
	public int subBGStage;

	// Use this for initialization
	void Start () {
		subBGs = new GameObject[6, 6];
		subBGList = new List<int>(6);

		for (int i = 0; i < 6; i++) {
			for (int j = 0; j < 6; j++) {
				// Stage 1 has only five pieces, so cell [0,5] stays null.
				if (i == 0 && j == 5) {
					continue;
				}

				string direction = "H";
				if (((i == 0 && (j == 3 || j == 4)) || (i == 1 && (j == 4 || j == 5)) || (i == 3 && (j == 3 || j == 4 || j == 5)) || (i == 4 && (j == 4 || j == 5)))) {
					direction = "V";
				}

				// Names end in the column number 1 to 6, which SubBGDisable reads back.
				subBGs [i, j] = Instantiate (Resources.Load (string.Format("Prefabs/Stage_{0}_{1}_{2}", i + 1, direction, j + 1))) as GameObject;
				subBGs [i, j].name = string.Format ("SubBG_Stage_{0}_{1}_{2}", i + 1, direction , j + 1);
				subBGs [i, j].transform.parent = this.transform;
				subBGs [i, j].transform.localPosition = new Vector2 (0, 9f);
				subBGs [i, j].SetActive (false);
			}
		}

		for (int i = 0; i < 6; i++) {
			subBGList.Add (i);
		}

		subBGStage = 1;
	}

	// SubBG Enable
	public void SubBGEnable() {
		if (ScenesManager.objectOnOff == 0) {
			return;
		}
		// In stage 1 the last list entry is never picked, so with one entry left nothing can be
		// placed.
		if (subBGStage == 1 && subBGList.Count == 1) {
			return;
		}
		// subBGs holds stages 1 to 6; the last stage, 7, places no pieces.
		if ((subBGStage >= 2 && subBGList.Count == 0) || subBGStage > 6) {
			return;
		}

		int listIndex;
		if (subBGStage == 1) {
			// With 4 free entries, Range(0, 3) picks position 0 to 2, skipping the last.
			listIndex = subBGList [UnityEngine.Random.Range (0, subBGList.Count - 1)];
		} else {
			listIndex = subBGList [UnityEngine.Random.Range (0, subBGList.Count)];
		}
		float xPos = 0f;

		if (subBGs [subBGStage - 1, listIndex]) {
			subBGs [subBGStage - 1, listIndex].SetActive (true);

			// Horizontal pieces start off-centre, left in stages 3 and 4 and right otherwise;
			// vertical ones start within 2 of the centre.
			if (subBGs [subBGStage - 1, listIndex].name.Contains ("_H_")) {
				if (subBGStage == 3 || subBGStage == 4) {
					xPos = UnityEngine.Random.Range (-2f, -4.5f);
				} else {
					xPos = UnityEngine.Random.Range (2f, 4.5f);
				}
			} else {
				xPos = UnityEngine.Random.Range (-2f, 2f);
			}
			
			subBGs [subBGStage - 1, listIndex].transform.localPosition = new Vector2 (xPos, 9f);
			subBGList.Remove (listIndex);
		}
	}

	// SubBG Disable
	public void SubBGDisable (GameObject subBGObject) {
		// Only the last character is read, so a name ending in 6 gives column 5 after the minus 1.
		int listIndex = int.Parse (subBGObject.name.Substring(subBGObject.name.Length - 1));
		subBGObject.transform.localPosition = new Vector2 (0, 9f);
		// Freed indices go in front, so in stage 1 the empty cell's index 5 stays last.
		subBGList.Insert (0, listIndex - 1);
		subBGObject.SetActive (false);
	}
}
