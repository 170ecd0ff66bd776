/*
 * Scrolls a background mesh's texture with the camera and an optional steady drift, and slides the
 * mesh away during a stage change. While a change runs the object moves down 0.0128 per physics
 * step until it is 12.8 below its last resting place, then snaps to 0 or jumps to 12.8 with a new
 * material, flips isNext and clears the shared flag. Objects named with _H_ start as the shown
 * piece, others as the waiting one.
 */
using UnityEngine;

public class SubBackground : MonoBehaviour {
	private Transform cam;
	private Vector3 cameraInit;
	public float moveSpeed;
	public float scrollSpeed;
	public bool isLeftMoving;
	public bool isRightMoving;
	public bool isUpMoving;
	public bool isMainBG;
	public bool isSubBG;

	private MeshRenderer meshRenderer;
	private Material[] subBackgroundHorizontalMaterials;
	private Material[] subBackgroundVerticalMaterials;
	private Vector2 moveVector;
	private GameObject[] currentTopBackgrounds;
	private GameObject[] nextTopBackgrounds;

	private Vector2 commonVector;
	private bool isNext;
	private bool changed;

	// Use this for initialization
	void Start () {
		cam = Camera.main.transform;
		cameraInit = new Vector2 (cam.position.x, cam.position.y);

		subBackgroundHorizontalMaterials = new Material[6];
		subBackgroundVerticalMaterials = new Material[6];
		for (int i = 0; i < 6; i++) {
			// Vertical materials load only for stages 1, 2, 4 and 5; entries 2 and 5 stay null.
			subBackgroundHorizontalMaterials [i] = Resources.Load<Material>(string.Format ("Materials/Background_Level0{0}_H", i + 1));
			if (i != 2 && i != 5) {
				subBackgroundVerticalMaterials[i] = Resources.Load<Material>(string.Format ("Materials/Background_Level0{0}_V", i + 1));
			}
		}

		moveVector = Vector2.zero;
		commonVector = this.transform.localPosition;

		if (this.gameObject.name.Contains ("_H_")) {
			isNext = false;
		} else {
			isNext = true;
		}

		changed = false;
	}
	
	void FixedUpdate () {
		//Do not move when Game Over
		if (LocalManager.isGameOver) {
			return;
		}
		Vector2 movePos = cameraInit - cam.position;

		// changed latches the shared flag, so this object keeps moving even after another object
		// clears it.
		if (CharController.isSubBackgroundChangging) {
			changed = true;
		}

		if (changed) {
			this.transform.localPosition = new Vector3 (this.transform.localPosition.x, this.transform.localPosition.y - 0.0128f, 0f);
			// At 0.0128 per step the full 12.8 takes 1000 physics steps.
			if (commonVector.y - this.transform.localPosition.y >= 12.8f) {
				if (isNext) {
					this.transform.localPosition = new Vector3 (0, 0, 0);
				} else {
					this.transform.localPosition = new Vector3 (0, 12.8f, 0);
					if (this.gameObject.name.Contains ("_H_")) {
						// Indexing by the 1-based stage loads the material of the stage after the
						// current one, e.g. Background_Level04_H when stage is 3.
						this.GetComponent<MeshRenderer> ().material = subBackgroundHorizontalMaterials [CharController.stage];
					} else {
						this.GetComponent<MeshRenderer> ().material = subBackgroundVerticalMaterials [CharController.stage];
					}
				}
				isNext = !isNext;

				commonVector.x = 0;
				// The new resting y becomes the start for the next 12.8 measurement.
				commonVector.y = this.transform.localPosition.y;

				changed = false;
				CharController.isSubBackgroundChangging = false;
			}
		}

		// moveVector grows by moveSpeed every step and is added on top of the camera-based offset.
		if (isLeftMoving) {
			moveVector = new Vector2 (moveVector.x + moveSpeed, moveVector.y);
			GetComponent<Renderer>().material.mainTextureOffset = moveVector + (movePos * scrollSpeed);
		}
		if (isRightMoving) {
			moveVector = new Vector2 (moveVector.x - moveSpeed, moveVector.y);
			GetComponent<Renderer>().material.mainTextureOffset = moveVector + (movePos * scrollSpeed);
		}
		if (isUpMoving) {
			moveVector = new Vector2 (moveVector.x, moveVector.y - moveSpeed);
			GetComponent<Renderer>().material.mainTextureOffset = moveVector + (movePos * scrollSpeed);
		}
	}
}
