/*
 * Trigger zone: when an object named "Player" enters, both fever flags are set; leaving clears
 * only the area flag, so CharController.isFever stays true.
 */
using UnityEngine;

public class FeverArea : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.name == "Player")
        {
            LocalManager.inFeverArea = true;
            CharController.isFever = true;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.name == "Player")
        {
            LocalManager.inFeverArea = false;
        }
    }
}
