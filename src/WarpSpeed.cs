using UnityEngine;

public class WarpSpeed : MonoBehaviour {
	private float WarpDistortion;

	private ParticleSystem particles;
	private ParticleSystemRenderer rend;
	private bool isWarping;
	private Rigidbody2D player;

	// Use this for initialization
	void Start () {
		// Warp is reached when velocityScale drops below -1.5. The scale is set only from positive
		// speeds or zero, so it never goes below zero here.
		WarpDistortion = -1.5f;		//The value of velocityScale at which we are in warp speed
		particles = GetComponent<ParticleSystem>();
		rend = particles.GetComponent<ParticleSystemRenderer>();		//Will be used to adjust velocity scale and length scale of particle effect
		isWarping = true;
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody2D>();
		particles.Pause();

	}

	void FixedUpdate() {
		if (!CharController.grounded && !LocalManager.isGameOver) {
			particles.Play();
		}

		if (isWarping)
		{
			if (!atWarpSpeed ()) {
				//Set new velocity and length scale
				if (player.velocity.y > 0) {
					// At an upward speed of 50, velocityScale is 0.1 and lengthScale is 25.
					rend.velocityScale = player.velocity.y / 500;
					rend.lengthScale = player.velocity.y / 2;
				} else {
					rend.velocityScale = 0;
					rend.lengthScale = 0;
				}
			}
		}
	}

	// Check if warp speed
	private bool atWarpSpeed()
	{
		return (rend.velocityScale < WarpDistortion);
	}

	// Check if normal speed
	private bool atNormalSpeed()
	{
		return rend.velocityScale > 0;
	}
}
