/*
 * Scrolls the main background texture against camera movement and drives stage changes from that
 * scroll. When the vertical offset reaches 1, the stage goes up (to at most 7) and flags are
 * raised; the next block then swaps material, gravity and combo-zone layout, plays the stage-clear
 * animation, raises music pitch and clears its flag. The sub-background stage in SubBGControl
 * trails CharController.stage, catching up one step at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainBackground : MonoBehaviour {
	public float scrollSpeed;
	private Transform cam;
	private Vector3 cameraInit;
	private Material[] backgroundMaterials;
	private SubBGControl subBGControl;

	// Use this for initialization
	void Start () {
		cam = Camera.main.transform;
		// The texture offset comes from how far the camera has moved from this start point.
		cameraInit = new Vector2 (cam.position.x, cam.position.y);

		backgroundMaterials = new Material[7];
		for (int i = 0; i < 7; i++) {
			// Loads Background_Level01 to Background_Level07, one per stage, read back by stage
			// minus 1.
			backgroundMaterials [i] = Resources.Load<Material>(string.Format("Materials/Background_Level0{0}", i + 1));
		}
		subBGControl = GameObject.Find ("SubBGControl").GetComponent<SubBGControl> ();
	}

	void FixedUpdate () {
		// 게임 오버
		if (LocalManager.isGameOver) {
			return;
		}
		Vector2 movePos = cameraInit - cam.position;

		// After a stage change the offset drops, e.g. from 1.0 to -0.5, so the sub-background
		// stage follows only once the offset is back at 0.
		if (CharController.stage != subBGControl.subBGStage) {
			if (GetComponent<Renderer>().material.mainTextureOffset.y >= 0) {
				subBGControl.subBGStage += 1;
			}
		}

		// A vertical offset of 1 or more means one full texture height has scrolled, which ends
		// the stage; stage is capped at 7, and the last stage changes nothing more.
		if (GetComponent<Renderer>().material.mainTextureOffset.y >= 1f) {
			// Stage 변경
			if (CharController.stage < 7) {
				CharController.stage += 1;

				// Entering stage 2 hides the first two combo-area back objects.
				if (CharController.stage == 2) {
					ScenesManager.comboAreaBackObject [0].SetActive (false);
					ScenesManager.comboAreaBackObject [1].SetActive (false);
				}

				CharController.isStageChangging = true;
				CharController.isSubBackgroundChangging = true;
			}
		}

		if (CharController.isStageChangging) {
			// The per-stage arrays are 0-based, so stage 3 reads entry 2.
			GetComponent<Renderer>().material = backgroundMaterials [CharController.stage - 1];
			Physics2D.gravity = new Vector2 (0, CharController.gravityPerStage [CharController.stage - 1]);
			CharController.leftComboZoneObject.transform.localPosition = new Vector2 (-1 * CharController.comboZonePositionPerStage [CharController.stage - 1], 0);
			CharController.leftComboZoneObject.transform.localScale = new Vector3 (CharController.comboZoneScalePerStage [CharController.stage - 1], 1, 1);
			CharController.rightComboZoneObject.transform.localPosition = new Vector2 (CharController.comboZonePositionPerStage [CharController.stage - 1], 0);
			CharController.rightComboZoneObject.transform.localScale = new Vector3 (CharController.comboZoneScalePerStage [CharController.stage - 1], 1, 1);

			// Stage Clear(Animation)
			ScenesManager.stageClearObject.SetActive (true);
			// Shows the number of the stage just cleared, e.g. 2 when entering stage 3.
			ScenesManager.stageClearObject.transform.GetChild (5).GetComponent<Text> ().text = (CharController.stage - 1).ToString();
			ScenesManager.stageClearObject.GetComponent<Animator> ().Play ("StageClear");

			//Sound Pitch up
			ScenesManager.bgmSource.pitch = 1 + 0.05f * (CharController.stage - 1);

			CharController.isStageChangging = false;
		}

		//Scroll main texture based on camera movement
		if (CharController.stage < 7) {
			// Each stage lowers the base offset by 1.5, so entering a stage resets the offset from
			// 1 to -0.5 and 1.5 more of scroll ends it.
			GetComponent<Renderer> ().material.mainTextureOffset = (movePos * scrollSpeed) - new Vector2 (0, 1.5f * (CharController.stage - 1));
		} else {
			// Stage 7 lowers the base by 2 instead of 1.5, so entering it moves the offset from 1
			// to -1.
			GetComponent<Renderer> ().material.mainTextureOffset = (movePos * scrollSpeed) - new Vector2 (0, 1.5f * (CharController.stage - 2)) - new Vector2 (0, 2f);
		}
	}

}
