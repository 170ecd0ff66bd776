/// <summary>
/// The player's progress, shared by every scene. The values here are what a new player has;
/// GPGSActivation loads the saved ones over them and saves them back.
/// </summary>
public class Global
{
    // Scenes: Title is loaded by SceneTitle, Game by SceneInGame.
    public static readonly string[] SCENE_SEQUENCE = new string[] { "Title", "Game" };

    // Wallet
    public static int COIN = 0;
    public static int DIAMOND = 0;

    // Character: booger is owned and equipped from the start.
    public static string CHARACTER_NAME = "booger";
    public static int CHARACTER_EQUIPPED = 0;
    public static int CHARACTER_BOOGER_BUYING = 1;
    public static int CHARACTER_APPLE_BUYING = 0;
    public static int CHARACTER_WATERMELON_BUYING = 0;
    public static int CHARACTER_TOTAL_COUNT = 1;

    // Skill levels
    public static int COMBOZONE_LEVEL = 0;
    public static int GRAVITYRESISTANCE_LEVEL = 0;
    public static int MAGNETICRESISTANCE_LEVEL = 0;
    public static int FEVERTIME_LEVEL = 0;
    public static int FIRSTFEVER_LEVEL = 0;

    // Skill price bases; the shop adds each level's growth to these.
    public const int COMMON_COMBOZONE_PRICE = 1000;
    public const int COMMON_GRAVITYRESISTANCE_PRICE = 1000;
    public const int COMMON_MAGNETICRESISTANCE_PRICE = 1000;
    public const int COMMON_FEVERTIME_PRICE = 500;
    public const int COMMON_FIRSTFEVER_PRICE = 500;
}
