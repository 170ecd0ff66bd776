/*
 * Moves a LineDel item down each physics step by the player's upward speed times 0.005, and has
 * ItemControl destroy it once it passes below -6.85.
 */
using UnityEngine;

public class LineDeleteItem : MonoBehaviour {
	private ItemControl itemControl;
	private Rigidbody2D player;

	// Use this for initialization
	void Start () {
		itemControl = GameObject.Find ("ItemControl").GetComponent<ItemControl> ();
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Rigidbody2D> ();
	}
	
	void FixedUpdate () {
		if (this.transform.localPosition.y > -6.85f) {
			this.transform.localPosition = new Vector2 (this.transform.localPosition.x, this.transform.localPosition.y - player.velocity.y * 0.005f);
		} else {
			itemControl.ItemDisable (this.gameObject);
		}
	}
}
