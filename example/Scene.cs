/*
 * Builds the game's object tree under one root, fills the public fields of the game's components,
 * then wakes it all at once. The root is made inactive first, so every object parented under it
 * stays dormant while it is wired. Activating the root then runs Awake and OnEnable through the
 * hierarchy with every reference in place, and one Host.Frame gives each live behaviour its Start.
 * Make, Add and Button create named children, Level and Obstacle build the level templates, and
 * Shop builds the skin buttons. Names matter, because Program finds objects by name.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Lays out what the game's scene holds, wired as the inspector would, then loads it: Awake and
/// OnEnable run when the root is activated, Start on the first frame.
/// </summary>
public static class Scene
{
    public static GameObject Load()
    {
        var root = new GameObject("Scene");
        // A child's parent setter refreshes its active state, so each object made under this
        // inactive root goes dormant. AddComponent then defers Awake until the root is activated
        // at the end of Load.
        root.SetActive(false);
        Transform r = root.transform;

        var mainCamera = Add<Camera>("Main Camera", r);
        // Camera.main finds the camera by this tag.
        mainCamera.gameObject.tag = "MainCamera";
        mainCamera.transform.position = new Vector3(0, 5, -8);

        GameObject managers = Make("Managers", r);
        var ui = managers.AddComponent<UIManager>();
        var levels = managers.AddComponent<LevelManager>();
        var audio = managers.AddComponent<AudioManager>();
        var effects = managers.AddComponent<EffectManager>();
        managers.AddComponent<LanguageManager>();
        managers.AddComponent<ForkParticlePlugin>();
        effects.passEffect = Make("PassEffect", r);

        audio.bgSource = Add<AudioSource>("BgSource", managers.transform);
        audio.effectSource = Add<AudioSource>("EffectSource", managers.transform);
        audio.secondEffectSource = Add<AudioSource>("SecondEffectSource", managers.transform);
        audio.bgClip = new AudioClip { name = "bg" };
        audio.btnClip = new AudioClip { name = "click" };
        ui.passClip = new AudioClip { name = "pass" };
        ui.failClip = new AudioClip { name = "fail" };

        // The lane moves toward the ball, carrying the level built under it.
        var lane = Add<FloorMove>("Lane", r);
        lane.floorSpeed = -5;
        ui.levelManager = levels;
        levels.levelParent = lane.transform;
        GameObject prefabs = Make("Prefabs", r);
        // Prefabs stays inactive, so the behaviours on the level templates never receive Awake,
        // OnEnable or Start.
        prefabs.SetActive(false);
        // Builds three templates, Level1 to Level3, with Level below.
        levels.levels = Enumerable.Range(1, 3).Select(n => Level(n, prefabs.transform)).ToArray();

        GameObject ball = Make("Ball", r);
        // Program.Do reaches this object through BallMove.Instance and passes it as the ball in
        // every hit.
        ball.tag = "Ball";
        ball.transform.position = new Vector3(0, 0.5f, 0);
        ball.AddComponent<Collider>();
        ball.AddComponent<Ball>();
        var move = ball.AddComponent<BallMove>();
        move.bowlingBall = ball.AddComponent<Rigidbody>();
        move.rendererBall = Make("BallRenderer", ball.transform).transform;
        move.moveSpeed = 0.5f;
        move.maxSpeed = 10;
        move.autoRotSpeed = 2;
        move.rollRotSpeed = 1;
        // HelpBox hangs from the root rather than the ball and starts inactive, so its components
        // stay dormant until something activates it.
        move.helpBox = Make("HelpBox", r);
        move.helpBox.AddComponent<Rigidbody>();
        move.helpBox.AddComponent<Collider>();
        move.helpBox.SetActive(false);
        ui.ball = ball.transform;

        // Makes twelve placeholders of each kind, matching the twelve buttons Shop builds for each
        // shop.
        ui.floorShopSprites = Assets<Sprite>("floorShop");
        ui.floorTextures = Assets<Texture>("floor");
        ui.ballShopSprites = Assets<Sprite>("ballShop");
        ui.ballTextures = Assets<Texture>("ball");
        ui.floorMat = new Material { name = "floorMat" };
        ui.ballMat = new Material { name = "ballMat" };
        ui.clidItemMat = new Material { name = "hitMat" };

        Transform canvas = Make("Canvas", r).transform;
        audio.canvas = canvas;
        move.intro = Make("Intro", canvas);

        ui.startPnl = Make("StartPnl", canvas);
        Transform start = ui.startPnl.transform;
        // TouchingBtn gets no listeners, so "click TouchingBtn" has no effect.
        Button("TouchingBtn", start);
        Button("FloorShopBtn", start, ui.ShowFloorShop);
        Button("BallShopBtn", start, ui.ShowBallShop);
        Button("VideoBtn", start, ui.OnVideoBtnClick);
        Button soundButton = Button("SoundBtn", start);
        var sound = soundButton.gameObject.AddComponent<SoundBtn>();
        sound.soundImg = soundButton.gameObject.AddComponent<Image>();
        sound.soundOnSprite = new Sprite { name = "soundOn" };
        sound.soundOffSprite = new Sprite { name = "soundOff" };
        // UnityEvent runs listeners in the order they were added, so on each click SoundBtn's
        // handler runs before AudioManager.SetSoundAccordingState.
        soundButton.onClick.AddListener(sound.OnSoundBtnClick);
        soundButton.onClick.AddListener(audio.SetSoundAccordingState);
        var hint = Add<Text>("Hint", start);
        hint.text = "DRAG TO START";
        hint.gameObject.AddComponent<CnTransfer>().cnString = "拖动开始";

        ui.inGamePnl = Make("InGamePnl", canvas);
        Transform inGame = ui.inGamePnl.transform;
        ui.fromLevelNum = Add<Text>("FromLevel", inGame);
        ui.toLevelNum = Add<Text>("ToLevel", inGame);
        ui.fillLevelImg = Add<Image>("Fill", inGame);
        ui.pinNumText = Add<Text>("PinNum", inGame);
        ui.floorLevelNum = Add<Text>("FloorLevel", inGame);

        var revive = Add<RevivePnl>("RevivePnl", canvas);
        revive.revivingCdImg = Add<Image>("Countdown", revive.transform);
        revive.reviveXBtn = Button("ReviveXBtn", revive.transform, revive.StopRevive);
        Button("ReviveVideoBtn", revive.transform, revive.ReviveContinue);
        ui.revivePnl = revive.gameObject;
        // Deactivated right after wiring, so RevivePnl, like the other hidden panels, does not
        // wake at load.
        ui.revivePnl.SetActive(false);

        ui.newSkinPnl = Make("NewSkinPnl", canvas);
        ui.newSkinImg = Add<Image>("NewSkinImg", ui.newSkinPnl.transform);
        Button("NewSkinOKBtn", ui.newSkinPnl.transform, ui.OnNewSkinOKClick);
        Button("NewSkinNoBtn", ui.newSkinPnl.transform, ui.OnNewSkinNoClick);
        ui.newSkinPnl.SetActive(false);

        // The two shops use different component types with the same layout; the lambda picks each
        // button's own OnSkinBtnClick.
        ui.floorShop = Shop<SkinBtn>("FloorShop", "Floor", canvas, skin => skin.OnSkinBtnClick);
        ui.ballShop = Shop<BallBtn>("BallShop", "BallSkin", canvas, skin => skin.OnSkinBtnClick);
        ui.closeShopBtn = Button("CloseShopBtn", canvas, ui.CloseShop).gameObject;
        ui.closeShopBtn.SetActive(false);

        // Activation walks down the tree: each behaviour on an object gets Awake and then
        // OnEnable, in the order added, before its children are visited. Inactive branches stay
        // dormant.
        root.SetActive(true);
        // This frame calls Start on every live behaviour, then Update, timers and LateUpdate, and
        // advances Time.time by one frame.
        Host.Frame();
        return root;
    }

    // A level prefab: pins, obstacles (one safe, one spinning) and the "End" trigger down the lane.
    static GameObject Level(int n, Transform prefabs)
    {
        // Positions set below are world positions, but they equal local ones because the root and
        // Prefabs sit at the origin: the pins land at x -1, 0, 1 and z 6, 7, 8.
        Transform level = Make("Level" + n, prefabs).transform;
        for (int i = 0; i < 3; i++)
        {
            GameObject pin = Make(i == 0 ? "Pin" : "Pin (" + i + ")", level);
            pin.transform.position = new Vector3(i - 1, 0.5f, 6 + i);
            pin.AddComponent<Pin>();
            pin.AddComponent<Rigidbody>();
            pin.AddComponent<Collider>();
        }
        // The obstacles stand at z 10, 15 and 25, and only SafeItem is flagged isSafe.
        Obstacle("SafeItem", level, new Vector3(2, 0.5f, 10)).isSafe = true;
        Obstacle("Item", level, new Vector3(0, 0.5f, 15));
        Item spinning = Obstacle("ClidItem", level, new Vector3(-1, 0.5f, 25));
        // The Rigidbody makes Host.Hit tip ClidItem 90 degrees like a pin; the other two obstacles
        // lack one and are not rotated.
        spinning.gameObject.AddComponent<Rigidbody>();
        spinning.gameObject.AddComponent<ClidRot>();

        GameObject end = Make("End", level);
        end.tag = "End";
        // End lies further away for each level: z 40, 50 and 60 for levels 1 to 3.
        end.transform.position = new Vector3(0, 0, 30 + 10 * n);
        // As a trigger, hitting End sends OnTriggerEnter to both sides instead of
        // OnCollisionEnter.
        end.AddComponent<Collider>().isTrigger = true;
        end.AddComponent<Terminal>();
        return level.gameObject;
    }

    static Item Obstacle(string name, Transform level, Vector3 position)
    {
        GameObject item = Make(name, level);
        item.transform.position = position;
        // Each obstacle gets its own material in a one-element array.
        item.AddComponent<MeshRenderer>().materials = new[] { new Material { name = "itemMat" } };
        item.AddComponent<Collider>();
        return item.AddComponent<Item>();
    }

    // Twelve skin buttons named "X", "X (1)" .. "X (11)" in sibling order, as Unity names duplicates.
    static GameObject Shop<T>(string name, string buttonName, Transform canvas, Func<T, UnityAction> click) where T : MonoBehaviour, new()
    {
        GameObject shop = Make(name, canvas);
        for (int i = 0; i < 12; i++)
        {
            GameObject button = Make(i == 0 ? buttonName : buttonName + " (" + i + ")", shop.transform);
            var skin = button.AddComponent<T>();
            // Both skin button kinds hold the same fields; the inspector sets them by name.
            foreach (string field in new[] { "inUseImg", "skinImg", "lockImg" })
            {
                // Each field gets an Image child named after it, so a button's children are
                // inUseImg, skinImg, lockImg and then unlockNum. T must declare public fields with
                // these names.
                typeof(T).GetField(field).SetValue(skin, Add<Image>(field, button.transform));
            }
            typeof(T).GetField("unlockNum").SetValue(skin, Add<Text>("unlockNum", button.transform));
            // click(skin) binds this button's own component, so each of the twelve buttons calls
            // its own handler.
            button.AddComponent<Button>().onClick.AddListener(click(skin));
        }
        // Hidden after its buttons are added, so the skin behaviours wake only when the shop is
        // shown.
        shop.SetActive(false);
        return shop;
    }

    static GameObject Make(string name, Transform parent)
    {
        var go = new GameObject(name);
        // The parent setter keeps the world position and refreshes the active state, which is what
        // puts a new child of an inactive parent to sleep.
        go.transform.parent = parent;
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    static Button Button(string name, Transform parent, params UnityAction[] actions)
    {
        var button = Add<Button>(name, parent);
        // With no actions, the button is created with an empty onClick.
        foreach (UnityAction action in actions)
        {
            button.onClick.AddListener(action);
        }
        return button;
    }

    // Blank placeholders for the art: "floor1" .. "floor12" and so on.
    static T[] Assets<T>(string prefix) where T : UnityEngine.Object, new()
    {
        return Enumerable.Range(1, 12).Select(i => new T { name = prefix + i }).ToArray();
    }
}
