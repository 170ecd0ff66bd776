/*
 * Randomly picks one of two scene bars to be magnetic and leaves the other neutral, showing the
 * matching sprite and publishing the state as static codes equal to the sprite index (0 bar_none,
 * 1 bar_red, 2 bar_blue). Awake finds the bars by object name and loads the sprites, so it must
 * run before MagneticSetting, which Start calls and other scripts may call again.
 */
using UnityEngine;

public class MagneticArea : MonoBehaviour
{
    private SpriteRenderer leftMagneticArea = null;
    private SpriteRenderer rightMagneticArea = null;
    public static int leftValue = 0;
    public static int rightValue = 0;

    public Sprite[] magneticSprites;

    private void Awake()
    {
        leftMagneticArea = GameObject.Find("MagneticArea_Left").GetComponent<SpriteRenderer>();
        rightMagneticArea = GameObject.Find("MagneticArea_Right").GetComponent<SpriteRenderer>();
        leftValue = 0;
        rightValue = 0;
        // Replaces any array set in the inspector.
        magneticSprites = new Sprite[3];
        magneticSprites[0] = Resources.Load<Sprite>("Images/InGame/bar_none");
        magneticSprites[1] = Resources.Load<Sprite>("Images/InGame/bar_red");
        magneticSprites[2] = Resources.Load<Sprite>("Images/InGame/bar_blue");
    }

    private void Start()
    {
        MagneticSetting();
    }

    public void MagneticSetting()
    {
        // The int overload excludes its max, so each value is 0 or 1; area 1 with color 0 gives
        // rightValue 1 and leftValue 0.
        int magneticArea = Random.Range(0, 2);
        int magneticColor = Random.Range(0, 2);

        if (magneticArea == 0) {
            rightMagneticArea.sprite = magneticSprites[0];
            rightValue = 0;
            if (magneticColor == 0){
                leftMagneticArea.sprite = magneticSprites[1];
                leftValue = 1;
            } else if (magneticColor == 1) {
                leftMagneticArea.sprite = magneticSprites[2];
                leftValue = 2;
            }
        }
        else if (magneticArea == 1) {
            leftMagneticArea.sprite = magneticSprites[0];
            leftValue = 0;
            if (magneticColor == 0) {
                rightMagneticArea.sprite = magneticSprites[1];
                rightValue = 1;
            } else if (magneticColor == 1) {
                rightMagneticArea.sprite = magneticSprites[2];
                rightValue = 2;
            }

        }
    }
}
