// The host's part: what the engine's scenes and prefabs hold. Only the objects the game's scripts look up,
// with the components they get, their tags, the child order they index and the inspector values they
// leave to the scene. Screen-space parts sit under the camera; the world is 7.2 units wide at 720 x 1280.
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public static class Scenes
{
    public static void Register()
    {
        // Each scene name maps to the method below that builds its objects; Global.SCENE_SEQUENCE
        // names Title and Game, and Host.Start loads the first entry.
        Engine.RegisterScene("Title", Title);
        Engine.RegisterScene("Title_UI", TitleUI);
        Engine.RegisterScene("Game", Game);
        Engine.RegisterScene("Game_UI", GameUI);

        // Each factory builds a fresh object per call: a named pickup with a sprite, a 0.5 by 0.5
        // trigger box and the pickup's own script.
        Engine.RegisterPrefab("Prefabs/Coin", () => Pickup<Coin>("Coin"));
        Engine.RegisterPrefab("Prefabs/Diamond", () => Pickup<Diamond>("Diamond"));
        Engine.RegisterPrefab("Prefabs/Item_Reverse", () => Pickup<ReverseItem>("Item_Reverse"));
        Engine.RegisterPrefab("Prefabs/Item_Random", () => Pickup<RandomItem>("Item_Random"));
        Engine.RegisterPrefab("Prefabs/Item_LineDel", () => Pickup<LineDeleteItem>("Item_LineDel"));
        Engine.RegisterPrefab("Prefabs/GetEffect", () => Particles("GetEffect", null));
        // Registers 6 stages × 2 directions × 6 variants = 72 paths, for example
        // Prefabs/Stage_3_H_5; the variant number only changes the path, so every variant of a
        // given stage and direction builds the same piece.
        for (int stage = 1; stage <= 6; stage++)
        {
            foreach (string direction in new[] { "H", "V" })
            {
                for (int variant = 1; variant <= 6; variant++)
                {
                    // A for loop has one stage variable for the whole loop, so a lambda capturing
                    // it directly would read whatever value it holds when called, 7 once the loop
                    // has finished; these copies pin each factory's own stage and direction.
                    int s = stage;
                    string d = direction;
                    Engine.RegisterPrefab(string.Format("Prefabs/Stage_{0}_{1}_{2}", stage, direction, variant), () => SubBGPiece(s, d));
                }
            }
        }
    }

    // Title: the managers, the camera and the bubbles behind the title panel.
    private static void Title()
    {
        // Builds the shared managers and camera first, then the store, which only this scene
        // creates.
        Managers();
        Add<InAppPurchaser>(Obj("InAppPurchaser"));
        Particles("Particle_Bubbles", null);
    }

    private static void Managers()
    {
        GameObject scenesManager = Obj("ScenesManager");
        Add<AudioSource>(scenesManager);
        Add<ScenesManager>(scenesManager);
        // Tagged MainCamera; Game later looks this object up by the name Main Camera to add
        // FollowCam and to parent the screen-space parts.
        GameObject camera = Obj("Main Camera", null, "MainCamera");
        Add<Camera>(camera);
        Add<AudioSource>(camera);
        Add<GPGSActivation>(Obj("GPGSActivation"));
        Add<UnityAdsHelper>(Obj("UnityAdsHelper"));
        Add<AdMobManager>(Obj("AdMobManager"));
    }

    private static void TitleUI()
    {
        GameObject canvas = Obj("Canvas");

        GameObject title = Obj("Pnl_Title", canvas);
        // Each title button is tagged with its own word and carries a label of the same word, so
        // Btn_Start has the tag Start and a child Txt_Start; Host's click action falls back to
        // tags, so click Start reaches it.
        foreach (string tag in new[] { "Start", "Leaderboard", "Achievement", "Shop", "Setting", "Tutorial" })
        {
            LabelButton("Btn_" + tag, title, tag);
        }

        GameObject shop = Obj("Pnl_Shop", canvas);
        Label("Txt_ViewCoin", shop);
        Label("Txt_ViewDiamond", shop);
        Label("Txt_Character", shop);
        Add<Image>(Obj("Img_EquipArrow", shop));
        GameObject characters = Obj("Pnl_CharacterLayoutGroup", shop);
        string[] numbers = { "One", "Two", "Three", "Four" };
        // Slots One to Four each hold a price button and a name label, giving Btn_One with
        // Img_OnePrice and Txt_OnePrice, and Txt_OneName beside it.
        for (int i = 0; i < 4; i++)
        {
            GameObject slot = Obj("Slot_" + numbers[i], characters);
            PriceButton("Btn_" + numbers[i], slot);
            Label("Txt_" + numbers[i] + "Name", slot);
        }
        Arrows("Character", shop);
        Label("Txt_Skill", shop);
        GameObject skills = Obj("Pnl_SkillLayoutGroup", shop);
        foreach (string skill in new[] { "ComboZone", "GravityResistance", "MagneticResistance", "FeverTime", "FirstFever" })
        {
            GameObject slot = Obj("Slot_" + skill, skills);
            PriceButton("Btn_" + skill, slot);
            Label("Txt_" + skill + "Name", slot);
        }
        Arrows("Skill", shop);
        Label("Txt_Diamond", shop);
        GameObject diamonds = Obj("Pnl_DiamondLayoutGroup", shop);
        foreach (string pack in new[] { "DiamondAd", "Diamond500", "Diamond1200", "Diamond7500", "Diamond19000" })
        {
            // The five diamond packs get price buttons but no name labels.
            PriceButton("Btn_" + pack, Obj("Slot_" + pack, diamonds));
        }
        GameObject toCoin = Obj("Slot_DiamondToCoin", diamonds);
        Label("Txt_DiamondToCoinLabel", toCoin);
        // Passing null keeps the button's default tag; its label is then preset to 10.
        GameObject toCoinButton = LabelButton("Btn_DiamondToCoin", toCoin, null);
        toCoinButton.GetComponentInChildren<Text>().text = "10";
        Arrows("Diamond", shop);
        PlainButton("Btn_Exit", shop);
        // The confirm dialog holds its message and an OK button whose label is preset.
        GameObject confirm = Obj("Img_ConfirmBuy", shop);
        Add<Image>(confirm);
        Label("Txt_Confirm", confirm);
        LabelButton("Btn_Confirm", confirm, null).GetComponentInChildren<Text>().text = "OK";

        GameObject setting = Obj("Pnl_Setting", canvas);
        foreach (string toggle in new[] { "BGM", "Effect", "Guide", "Object" })
        {
            // Each toggle nests three deep: the label holds the button, which holds the Off image
            // and then the On image, so Txt_BGM holds Btn_BGM, which holds Img_BGMOff and
            // Img_BGMOn.
            GameObject label = Label("Txt_" + toggle, setting);
            GameObject button = PlainButton("Btn_" + toggle, label);
            Add<Image>(Obj("Img_" + toggle + "Off", button));
            Add<Image>(Obj("Img_" + toggle + "On", button));
        }
        GameObject jumpLine = Label("Txt_JumpLine", setting);
        // The slider sits under Txt_JumpLine, with its background and then its handle as children;
        // Host's slide action uses GetComponentInChildren, so slide Txt_JumpLine 0.3 and slide
        // Sld_JumpLine 0.3 both reach it.
        GameObject slider = Obj("Sld_JumpLine", jumpLine);
        Add<Slider>(slider);
        Add<Image>(Obj("Background_JumpLine", slider));
        Add<Image>(Obj("Handle_JumpLine", slider));
        PlainButton("Btn_SettingExit", setting);

        GameObject tutorial = Obj("Pnl_ImageTutorial", canvas);
        for (int page = 1; page <= 10; page++)
        {
            // D2 pads the page number, so page 1 gives Img_Tutorial_01 and page 10 gives
            // Img_Tutorial_10; the loops make ten pages and eleven labels.
            GameObject image = Obj(string.Format("Img_Tutorial_{0:D2}", page), tutorial);
            Add<Image>(image);
            // The first page has a heading above its text; lang.xml holds tutorial_PP_TT for each.
            for (int text = 1; text <= (page == 1 ? 2 : 1); text++)
            {
                Label(string.Format("Txt_Tutorial_{0:D2}_{1:D2}", page, text), image);
            }
        }

        GameObject loading = Obj("Img_LoadGoogle", canvas);
        Add<Image>(loading);
        Label("Txt_LoadGoogle", loading);
        // The store and the ads tell the player here when a purchase or an ad fails.
        Label("Txt_Message", canvas);
        // The fade image is the canvas's last child and carries the Fade tag; GameUI builds its
        // own fade the same way.
        Add<Image>(Obj("Img_Fade", canvas, "Fade"));
    }

    private static void Game()
    {
        // Managers must run first: the Find below returns the camera it has just created, and Add
        // on a null object would throw.
        Managers();
        GameObject camera = GameObject.Find("Main Camera");
        Add<FollowCam>(camera);
        Add<LocalManager>(Obj("LocalManager"));

        GameObject player = Obj("Player", null, "Player");
        // The player's 1-high box at y -4 spans -4.5 to -3.5, and the floor's box at -5 spans -5.5
        // to -4.5, so the player starts resting on the floor.
        player.transform.localPosition = new Vector2(0, -4);
        Add<Rigidbody2D>(player);
        Box(player, 0.8f, 1f, false);
        Animator animator = Add<Animator>(player);
        // Both clips call ContinueAnimation at 0.5; the argument, 1 for ScaleDown and 2 for
        // ScaleUp, is what tells the two calls apart.
        animator.AddEvent("ScaleDown", 0.5f, "ContinueAnimation", 1);
        animator.AddEvent("ScaleUp", 0.5f, "ContinueAnimation", 2);
        Add<AudioSource>(player);
        Add<SkeletonAnimation>(player);
        Add<SpineManager>(player);
        Add<CharController>(player);

        GameObject floor = Obj("Floor");
        floor.transform.localPosition = new Vector2(0, -5);
        // At 20 units wide, the floor reaches well past the 7.2-unit view on both sides.
        Box(floor, 20f, 1f, false);

        // The fever area, on the way up, a little below where the opening boost ends.
        GameObject fever = Obj("FeverArea");
        fever.transform.localPosition = new Vector2(0, 250);
        // A 20 by 4 trigger, so the player passes through the band from y 248 to 252 instead of
        // landing on it.
        Box(fever, 20f, 4f, true);
        Add<FeverArea>(fever);

        GameObject light = Obj("LightController");
        Add<LightController>(light).target = player.transform;

        // Screen-space parts follow the camera.
        GameObject coins = Obj("CoinControl", camera);
        Add<AudioSource>(coins);
        Add<CoinControl>(coins);
        GameObject items = Obj("ItemControl", camera);
        Add<AudioSource>(items);
        Add<ItemControl>(items);
        Add<SubBGControl>(Obj("SubBGControl", camera));

        GameObject background = Obj("MainBackground", camera);
        Add<MeshRenderer>(background);
        Add<MainBackground>(background).scrollSpeed = -0.0005f;
        Layer("SubBackground_H_1", camera, 0f, false);
        // At 720 by 1280 pixels and 7.2 units across, the screen is 12.8 units tall, so the
        // vertical layer starts exactly one screen above the horizontal one.
        Layer("SubBackground_V_1", camera, 12.8f, true);
        GameObject warp = Obj("WarpSpeed", camera);
        Add<ParticleSystem>(warp);
        Add<ParticleSystemRenderer>(warp);
        Add<WarpSpeed>(warp);

        // The bars stand at the screen edges, 3.3 from the centre, with their solid boxes outward.
        GameObject magnetic = Obj("MagneticArea", camera);
        Add<MagneticArea>(magnetic);
        foreach (int side in new[] { -1, 1 })
        {
            string suffix = side < 0 ? "Left" : "Right";
            GameObject bar = Obj("MagneticArea_" + suffix, magnetic);
            // A 4-wide box centred at 5.3 spans 3.3 to 7.3 from the centre, past the screen's 3.6
            // half-width.
            bar.transform.localPosition = new Vector2(side * 5.3f, 0);
            Add<SpriteRenderer>(bar);
            Box(bar, 4f, 30f, false);

            // The zones stand against the bar, Excellent next to it inside Great inside Good; the mark
            // line reaches a little further in. CharController scales the group about the edge.
            GameObject area = Obj("ComboArea_" + suffix, camera);
            // On the right, Excellent (0.5 wide) sits at 3.05 and spans 2.8 to 3.3, Great at 2.8
            // spans 2.3 to 3.3, Good at 2.55 spans 1.8 to 3.3, and MarkLine at 2.25 spans 1.2 to
            // 3.3.
            Zone("Excellent_" + suffix, area, side, 0.5f, true);
            Zone("Great_" + suffix, area, side, 1.0f, true);
            Zone("Good_" + suffix, area, side, 1.5f, true);
            Zone("MarkLine_" + suffix, area, side, 2.1f, false);
            Add<SpriteRenderer>(Obj("Back_" + suffix, camera));
        }
        GameObject mark = Obj("Mark", camera);
        Add<SpriteRenderer>(mark);
        Add<Animator>(mark);
        Particles("SmokeParticle", camera);
        // SmokeTrail is built as a child of SmokeTrailParticle, because Particles returns the
        // object it makes.
        Particles("SmokeTrail", Particles("SmokeTrailParticle", camera));
    }

    private static void GameUI()
    {
        GameObject canvas = Obj("Canvas");

        // Each of the three UI groups is tagged with its own name: PlayCanvas, ResultCanvas and
        // PauseCanvas.
        GameObject play = Obj("PlayCanvas", canvas, "PlayCanvas");
        Label("Txt_Meter", play);
        Label("Txt_GameCoin", play);
        Label("Txt_GameDiamond", play);
        PlainButton("Btn_Pause", play);
        Add<Image>(Obj("Img_Combo", play));
        // The combo name is preset to COMBO; the value and level labels start empty.
        Label("Txt_ComboName", play).GetComponent<Text>().text = "COMBO";
        Add<Animator>(Label("Txt_ComboValue", play));
        GameObject level = Obj("Txt_ComboLevel", play);
        Add<Animator>(level);
        Add<TextControl>(level);
        // Nine letter labels, Txt_ComboLetter_1 to Txt_ComboLetter_9, are children of the level
        // object that holds TextControl.
        for (int i = 1; i <= 9; i++)
        {
            Label("Txt_ComboLetter_" + i, level);
        }
        Add<Animator>(Obj("Pnl_Fever", play));
        Add<Animator>(Obj("Pnl_ReadyGo", play));
        GameObject stageClear = Obj("Pnl_StageClear", play);
        Add<Animator>(stageClear);
        // The stage-clear images are numbered from 0, Img_StageClear_0 to Img_StageClear_4, unlike
        // the combo letters, which start at 1.
        for (int i = 0; i < 5; i++)
        {
            Add<Image>(Obj("Img_StageClear_" + i, stageClear));
        }
        Label("Txt_StageNumber", stageClear);
        GameObject guide = Obj("Pnl_Tutorial", play);
        Label("Txt_DeathZone", guide);
        Label("Txt_JumpZone", guide);
        Label("Txt_TapToStart", guide);
        Label("Txt_Message", play);

        GameObject result = Obj("ResultCanvas", canvas, "ResultCanvas");
        Label("Txt_ScoreTitle", result);
        Label("Txt_Score", result);
        Label("Txt_MaxMeter", result);
        Label("Txt_MaxCombo", result);
        Label("Txt_ResultGetCoin", result);
        Label("Txt_ResultGetDiamond", result);
        // The continue button holds its price (child 0) and its label (child 1).
        GameObject continueButton = PlainButton("Btn_Continue", result);
        // PlainButton sets no tag, so the Continue tag is set here by hand.
        continueButton.tag = "Continue";
        // Img_NeedContinue is added first, making it child 0, and Txt_Continue is child 1.
        GameObject need = Obj("Img_NeedContinue", continueButton);
        Add<Image>(need);
        Add<Image>(Obj("Img_NeedDiamond", need));
        Label("Txt_NeedContinue", need);
        Label("Txt_Continue", continueButton);
        LabelButton("Btn_Restart", result, "Restart");
        // Title and AD sit side by side, 150 left and right of centre and 400 down.
        LabelButton("Btn_Title", result, "Title").transform.localPosition = new Vector2(-150, -400);
        LabelButton("Btn_AD", result, "AD").transform.localPosition = new Vector2(150, -400);

        GameObject pause = Obj("PauseCanvas", canvas, "PauseCanvas");
        Label("Txt_Pause", pause);
        LabelButton("Btn_PauseContinue", pause, "PauseContinue");
        LabelButton("Btn_PauseRestart", pause, "PauseRestart");
        LabelButton("Btn_PauseTitle", pause, "PauseTitle");

        Add<Image>(Obj("Img_Fade", canvas, "Fade"));
    }

    private static GameObject Pickup<T>(string name) where T : MonoBehaviour, new()
    {
        // T needs a parameterless constructor to meet Add's constraint; the trigger box lets the
        // player collect the pickup without being stopped by it.
        GameObject pickup = Obj(name);
        Add<SpriteRenderer>(pickup);
        Box(pickup, 0.5f, 0.5f, true);
        Add<T>(pickup);
        return pickup;
    }

    // Horizontal pieces drift away from the side SubBGControl places them on; vertical ones rise.
    private static GameObject SubBGPiece(int stage, string direction)
    {
        GameObject piece = Obj("Stage_" + stage + "_" + direction);
        Add<SpriteRenderer>(piece);
        SubBG subBG = Add<SubBG>(piece);
        // Exactly one flag is set per piece: horizontal pieces of stage 3 or 4 get isRight, other
        // horizontal ones get isLeft, and vertical ones get isUp, so SubBGPiece(2, "H") sets only
        // isLeft.
        subBG.isLeft = direction == "H" && stage != 3 && stage != 4;
        subBG.isRight = direction == "H" && (stage == 3 || stage == 4);
        subBG.isUp = direction == "V";
        return piece;
    }

    private static void Layer(string name, GameObject camera, float y, bool isUp)
    {
        GameObject layer = Obj(name, camera);
        layer.transform.localPosition = new Vector2(0, y);
        Add<MeshRenderer>(layer);
        SubBackground subBackground = Add<SubBackground>(layer);
        // Every layer gets the same speeds; isUp chooses whether it moves left or up, never both.
        subBackground.moveSpeed = 0.0005f;
        subBackground.scrollSpeed = -0.002f;
        subBackground.isLeftMoving = !isUp;
        subBackground.isUpMoving = isUp;
    }

    private static void Zone(string name, GameObject area, int side, float width, bool sprite)
    {
        GameObject zone = Obj(name, area);
        // x is side × (3.3 − width/2), so each zone's outer edge lands 3.3 from the centre,
        // against the bar's inner edge, and a wider zone grows inward; side -1 with width 1.0
        // gives x = -2.8.
        zone.transform.localPosition = new Vector2(side * (3.3f - width / 2), 0);
        // The mark line gets a trigger box but no sprite.
        if (sprite)
        {
            Add<SpriteRenderer>(zone);
        }
        Box(zone, width, 30f, true);
    }

    private static GameObject Particles(string name, GameObject parent)
    {
        // A null parent leaves the object at the scene root; returning it lets callers nest other
        // objects under it.
        GameObject particles = Obj(name, parent);
        Add<ParticleSystem>(particles);
        return particles;
    }

    private static void Arrows(string group, GameObject parent)
    {
        PlainButton("Btn_" + group + "LeftArrow", parent);
        PlainButton("Btn_" + group + "RightArrow", parent);
    }

    // A slot's button: child 0 the price icon, then its label.
    private static void PriceButton(string name, GameObject slot)
    {
        GameObject button = PlainButton(name, slot);
        // Swapping Btn_ for Img_ and Txt_ derives the child names, so Btn_ComboZone gets
        // Img_ComboZonePrice and then Txt_ComboZonePrice; adding the icon first makes it child 0.
        Add<Image>(Obj(name.Replace("Btn_", "Img_") + "Price", button));
        Label(name.Replace("Btn_", "Txt_") + "Price", button);
    }

    private static GameObject PlainButton(string name, GameObject parent)
    {
        GameObject button = Obj(name, parent);
        Add<Image>(button);
        Add<Button>(button);
        return button;
    }

    private static GameObject LabelButton(string name, GameObject parent, string tag)
    {
        GameObject button = PlainButton(name, parent);
        // A null tag keeps whatever tag the new object already has.
        button.tag = tag ?? button.tag;
        // The label name swaps Btn_ for Txt_, so Btn_Restart gets Txt_Restart.
        Label(name.Replace("Btn_", "Txt_"), button);
        return button;
    }

    private static GameObject Label(string name, GameObject parent)
    {
        GameObject label = Obj(name, parent);
        Add<Text>(label);
        return label;
    }

    private static void Box(GameObject o, float width, float height, bool isTrigger)
    {
        // Adds one collider per call; Pickup and Zone pass true for triggers, while the player,
        // floor and bars pass false for solid boxes.
        BoxCollider2D box = Add<BoxCollider2D>(o);
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
    }

    private static GameObject Obj(string name, GameObject parent = null, string tag = null)
    {
        // With no parent the object stays at the scene root, and with no tag it keeps its default
        // tag.
        GameObject o = new GameObject(name);
        if (tag != null)
        {
            o.tag = tag;
        }
        if (parent != null)
        {
            o.transform.parent = parent.transform;
        }
        return o;
    }

    private static T Add<T>(GameObject o) where T : Component, new()
    {
        // Forwards to AddComponent; its new() constraint is why Pickup has to repeat that
        // constraint.
        return o.AddComponent<T>();
    }
}
