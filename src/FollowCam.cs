/*
 * Camera follows the tagged Player vertically each frame, keeping its own x and z.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour {

    Transform TargetPlayer;
    float followSpeed = 200;
    float delay = 1.0f;

	
    // Use this for initialization
    void Awake()
    {
        TargetPlayer = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
    }

	// Update is called once per frame
	void Update ()
    {
        if(TargetPlayer != null)
        {
            Vector3 currentPos = transform.position;
            // The step limit of 200 units per frame is not scaled by time, so the camera usually
            // lands on the target at once.
            Vector3 movePos = Vector3.MoveTowards(currentPos, TargetPlayer.position, followSpeed);

            movePos.x = currentPos.x;
            movePos.z = currentPos.z;
            // Stops the camera from going below y = 0.
            if (movePos.y < 0)
            {
                movePos.y = 0;
            }

            transform.position = movePos;
        }
	}
}
