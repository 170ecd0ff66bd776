/*
 * Scrolls a pooled coin downward each physics step as the player rises, and hands it back to
 * CoinControl's pool once it passes the bottom edge.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
	private CoinControl coinControl;
	private Rigidbody2D player;

	// Use this for initialization
	void Start () {
		coinControl = GameObject.Find ("CoinControl").GetComponent<CoinControl> ();
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Rigidbody2D> ();
	}
	
	void FixedUpdate () {
		if (this.transform.localPosition.y > -6.85f) {
			// At a player vertical velocity of 10 the coin drops 0.05 units per step; a falling
			// player moves it up instead.
			this.transform.localPosition = new Vector2 (this.transform.localPosition.x, this.transform.localPosition.y - player.velocity.y * 0.005f);
		} else {
			coinControl.CoinDisable (this.gameObject);
		}
	}
}
