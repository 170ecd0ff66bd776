/*
 * Keeps static game-state flags readable by any script, resets them to defaults in Awake, and caps
 * the frame rate at 60.
 */
using UnityEngine;

public class LocalManager : MonoBehaviour
{
    public static bool inComboArea = false;
    public static bool isComboChecking = false;
    public static bool inFeverArea = false;
    public static string comboLevel;
    public static bool isGameOver = false;
    public static bool isPause = false;

    private void Awake()
    {
        // Static initializers run only once, so scene reloads rely on this reset.
        inComboArea = false;
        isComboChecking = false;
        inFeverArea = false;
        comboLevel = string.Empty;
        isGameOver = false;
        isPause = false;
    }

    private void Start()
    {
        Application.targetFrameRate = 60;
    }
}
