/*
 * Scrolls a pooled diamond downward each physics step in step with the player's upward speed, and
 * returns it to CoinControl once it passes below -6.85.
 */
using UnityEngine;

public class Diamond : MonoBehaviour {
	private CoinControl coinControl;
	private Rigidbody2D player;

	// Use this for initialization
	void Start () {
		coinControl = GameObject.Find ("CoinControl").GetComponent<CoinControl> ();
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Rigidbody2D> ();
	}
	
	void FixedUpdate () {
		if (this.transform.localPosition.y > -6.85f) {
			this.transform.localPosition = new Vector2 (this.transform.localPosition.x, this.transform.localPosition.y - player.velocity.y * 0.005f);
		} else {
			coinControl.DiamondDisable (this.gameObject);
		}
	}
}
