/*
 * Moves a pooled sub-background piece each physics step: down in step with the player's upward
 * speed, plus a fixed drift set by the direction flags. Once below -9 it is handed back to
 * SubBGControl.
 */
using UnityEngine;

public class SubBG : MonoBehaviour {
	public bool isLeft;
	public bool isRight;
	public bool isUp;
	public bool isDown;

	private SubBGControl subBGControl;
	private Rigidbody2D player;
	private int horizontalValue;
	private int verticalValue;
	// Use this for initialization
	void Start () {
		subBGControl = GameObject.Find ("SubBGControl").GetComponent<SubBGControl> ();
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Rigidbody2D> ();
		horizontalValue = 0;
		verticalValue = 0;

		// If both flags of an axis are set, the later check wins: isRight over isLeft, isDown over
		// isUp.
		if (isLeft) {
			horizontalValue = -1;
		} 
		if (isRight) {
			horizontalValue = 1;
		} 
		if (isUp) {
			verticalValue = 1;
		}
		if (isDown) {
			verticalValue = -1;
		}
	}
	
	void FixedUpdate () {
		if (this.transform.localPosition.y > -9f) {
			this.transform.localPosition = new Vector2 (this.transform.localPosition.x + horizontalValue * 0.01f, this.transform.localPosition.y - player.velocity.y * 0.001f + verticalValue * 0.005f);
		} else {
			subBGControl.SubBGDisable (this.gameObject);
		}
	}
}
