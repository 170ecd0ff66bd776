/*
 * Keeps this object 2.5 units above the target each physics step.
 */
using UnityEngine;

public class LightController : MonoBehaviour {
	public Transform target;

	void FixedUpdate () {
		this.transform.position = new Vector2 (target.position.x, target.position.y + 2.5f);
	}
}
