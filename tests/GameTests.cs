/*
 * Runs the game end to end from text commands. Each test gets a freshly loaded scene with player
 * prefs wiped and the static game state and mouse flag reset. It drives the game with "drag",
 * "release", "wait", "hit" and "click" lines sent through Program.Do, then asserts on UI, physics,
 * audio and saved prefs. Reload writes prefs and then rebuilds the scene, so startup reads them.
 * Printed captures console output, which is how ad and particle calls are observed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scene with cleared prefs and state, and plays it through the
/// example's own input lines.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Root of the loaded scene; Dispose and Reload destroy it before anything replaces it, so only
    /// one scene is alive at a time.
    /// </summary>
    GameObject scene;

    /// <summary>
    /// Re-reads UIManager.Instance on every access instead of caching it, so no reference is held
    /// across a Reload.
    /// </summary>
    UIManager ui => UIManager.Instance;

    public GameTests()
    {
        // All resets happen before Scene.Load, because loading reads the prefs and the static
        // state.
        PlayerPrefs.DeleteAll();
        UIManager.gameState = UIManager.GameState.Start;
        // The mouse flag is static too; a test that ends mid-drag would otherwise start the next
        // test already dragging.
        Input.mouseHeld = false;
        scene = Scene.Load();
    }

    public void Dispose() => UnityEngine.Object.Destroy(scene);

    /// <summary>
    /// Prefs are written before the old scene is destroyed, so the new scene starts from them. With
    /// no arguments this only reloads. The returned text is just what the load printed.
    /// </summary>
    string Reload(params (string key, int value)[] prefs)
    {
        foreach (var (key, value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
        UnityEngine.Object.Destroy(scene);
        return Printed(() => scene = Scene.Load());
    }

    /// <summary>
    /// Swaps Console.Out for a buffer. The finally block restores the previous writer even when the
    /// action throws, such as a failed assertion inside Play.
    /// </summary>
    static string Printed(Action action)
    {
        TextWriter was = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(was);
        }
        return output.ToString();
    }

    static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            // Program.Do returns an empty string on success and a message otherwise, for example
            // "no active button ReviveXBtn". A rejected command therefore fails the test at that
            // step.
            Assert.Equal("", Program.Do(line));
        }
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so a hidden object yields null. Later checks
    /// rely on this as a presence test.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>
    /// Uses the SkinBtn label when the button has one; otherwise it requires a BallBtn and throws
    /// if that is missing too.
    /// </summary>
    static Text Label(string button) => Find(button).GetComponent<SkinBtn>()?.unlockNum ?? Find(button).GetComponent<BallBtn>().unlockNum;

    /// <summary>
    /// Treats the button's third child (index 2) being active as the locked overlay, so it depends
    /// on the prefab's child order.
    /// </summary>
    static bool Locked(string button) => Find(button).transform.GetChild(2).gameObject.activeSelf;

    [Fact]
    public void StartShowsSavedProgressSkinsMusicAndAds()
    {
        Assert.True(ui.startPnl.activeSelf && ui.inGamePnl.activeSelf);
        // With empty prefs the game shows 0 pins and level 1 going to 2.
        Assert.Equal(("0", "1", "2", "LEVEL 1"), (ui.pinNumText.text, ui.fromLevelNum.text, ui.toLevelNum.text, ui.floorLevelNum.text));
        Assert.Equal("Level1(Clone)", LevelManager.Instance.GetCurrentLevel().name);
        Assert.True(AudioManager.Instance.bgSource.isPlaying);

        // BestUnlockedLevel 2 moves the progress labels to 2 → 3 and builds Level2.
        string printed = Reload(("PinNum", 7), ("BestUnlockedLevel", 2), ("InUseFloorNum", 3), ("InUseBallNum", 2));
        Assert.Equal(("7", "2", "3", "LEVEL 2"), (ui.pinNumText.text, ui.fromLevelNum.text, ui.toLevelNum.text, ui.floorLevelNum.text));
        Assert.Equal("Level2(Clone)", LevelManager.Instance.GetCurrentLevel().name);
        Assert.Equal(("floor3", "ball2"), (ui.floorMat.mainTexture.name, ui.ballMat.mainTexture.name));
        Assert.Contains("ads: initialised", printed);
        Assert.Contains("ads: banner shown", printed);
    }

    [Fact]
    public void TapDoesNotStartButDragStartsSteersAndReleaseSlows()
    {
        // A one-pixel drag followed by release must leave the game at Start.
        Play("drag 0 1", "release");
        Assert.Equal(UIManager.GameState.Start, UIManager.gameState);

        Rigidbody ball = BallMove.Instance.bowlingBall;
        // The asserted speed works out to 20 × (1 − 0.9¹⁰) × 0.5 ≈ 20 × 0.651 × 0.5 ≈ 6.51.
        Play("drag 0 200");
        Assert.Equal(UIManager.GameState.InGame, UIManager.gameState);
        Assert.False(ui.startPnl.activeSelf || BallMove.Instance.intro.activeSelf);
        // 20 pixels a frame, smoothed over 10 frames, times moveSpeed 0.5 at the reference screen.
        Assert.Equal(20 * (1 - Math.Pow(0.9, 10)) * 0.5, ball.velocity.z, 2);
        Assert.True(ball.transform.position.z > 0);
        Assert.NotEqual(0, BallMove.Instance.rendererBall.eulerAngles.x);

        // A huge drag checks the cap: the speed magnitude stays at 10.
        Play("drag 0 5000");
        Assert.Equal(10, Math.Sqrt(ball.velocity.sqrMagnitude), 3);
        // After release and one second, z speed must be below 9.9 yet still positive: slowed, not
        // stopped.
        Play("release", "wait 1");
        Assert.InRange(ball.velocity.z, 0.1, 10 * 0.99);
    }

    [Fact]
    public void LaneMovesInPlayAndProgressFollowsTheFinish()
    {
        Play("wait 1");
        // The lane stays put until play starts.
        Assert.Equal(0, LevelManager.Instance.levelParent.position.z);
        Play("drag 0 100", "wait 2");
        float endZ = Find("End").transform.position.z;
        Assert.True(LevelManager.Instance.levelParent.position.z < -10);
        // Progress is 1 − endZ / 40. For example, End at z 20 gives a fill of 0.5.
        Assert.Equal(1 - endZ / 40, ui.fillLevelImg.fillAmount, 2);
    }

    [Fact]
    public void TippedPinAddsOnePinOnceAndSavesIt()
    {
        // The same pin is hit twice, and the count must rise only once.
        Play("drag 0 100", "hit Pin", "wait 0.1", "hit Pin", "wait 0.1");
        Assert.Equal("1", ui.pinNumText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("PinNum", 0));
    }

    [Fact]
    public void ObstacleHitStopsBallShakesCameraAndOpensRevive()
    {
        GameObject spinning = Find("ClidItem");
        Vector3 cameraAt = Camera.main.transform.position;
        Play("drag 0 200", "hit ClidItem");
        Assert.Equal(UIManager.GameState.Revive, UIManager.gameState);
        Assert.Equal(0, BallMove.Instance.bowlingBall.velocity.sqrMagnitude);
        Assert.Equal("fail", AudioManager.Instance.effectSource.clip.name);
        Assert.Equal("hitMat", spinning.GetComponent<MeshRenderer>().materials[0].name);
        Assert.True(spinning.GetComponent<Rigidbody>().useGravity);

        // The spinning obstacle's angle is recorded so the test can show it stops turning after
        // the hit.
        float turned = spinning.transform.eulerAngles.y;
        // At 0.2 s the camera is shaken and the revive panel is still closed. By 0.9 s the panel
        // is open and the camera is back where it started.
        Play("wait 0.2");
        Assert.NotEqual(cameraAt, Camera.main.transform.position);
        Assert.Equal(turned, spinning.transform.eulerAngles.y);
        Assert.False(ui.revivePnl.activeSelf);
        Play("wait 0.7");
        Assert.True(ui.revivePnl.activeSelf);
        Assert.Equal(cameraAt, Camera.main.transform.position);
    }

    [Fact]
    public void ReviveRunningOutRebuildsTheLevel()
    {
        GameObject level = LevelManager.Instance.GetCurrentLevel();
        // One second opens the revive panel; the extra 5.1 s lets its countdown run out.
        string printed = Printed(() => Play("drag 0 200", "hit Item", "wait 1", "wait 5.1"));
        Assert.False(ui.revivePnl.activeSelf);
        Assert.True(ui.startPnl.activeSelf);
        Assert.Equal(UIManager.GameState.Start, UIManager.gameState);
        // level == null uses Unity's destroyed-object equality: the old level is gone and a new
        // one exists.
        Assert.True(level == null && LevelManager.Instance.GetCurrentLevel());
        Assert.Equal(new Vector3(0, 0.5f, 0), BallMove.Instance.transform.position);
        Assert.Contains("ads: interstitial shown", printed);
    }

    [Fact]
    public void ReviveCountdownFillsDownAndCloseButtonShowsAfterSeconds()
    {
        // About 1.9 s after the hit the close button is still hidden, so clicking it is rejected.
        Play("drag 0 200", "hit Item", "wait 0.9", "wait 1");
        Assert.Equal("no active button ReviveXBtn", Program.Do("click ReviveXBtn"));
        Play("wait 1");
        // After one more second the button is clickable. The fill of 0.6 fits a five-second
        // countdown about two seconds in: 1 − 2/5.
        Assert.Equal(0.6, ui.revivePnl.GetComponent<RevivePnl>().revivingCdImg.fillAmount, 1);
        GameObject level = LevelManager.Instance.GetCurrentLevel();
        Play("click ReviveXBtn");
        Assert.False(ui.revivePnl.activeSelf);
        Assert.True(level == null);
    }

    [Fact]
    public void ReviveVideoPutsBallBackAndClearsNearbyItems()
    {
        GameObject near = Find("Item"), far = Find("ClidItem");
        // Driving 2.5 s before the hit puts the ball away from the start, so putting it back is
        // observable.
        Play("drag 0 100", "wait 2.5", "hit Item", "wait 1", "click ReviveVideoBtn");
        Assert.False(ui.revivePnl.activeSelf);
        Assert.Equal(UIManager.GameState.Start, UIManager.gameState);
        Assert.Equal(new Vector3(0, 0.5f, 0), BallMove.Instance.transform.position);
        // The video revive disables the nearby Item but leaves the farther ClidItem and SafeItem.
        // It also sets HelpBox at (0, 1.5, 1.5), and a new drag starts play again.
        Assert.False(near.activeSelf);
        Assert.True(far.activeSelf && Find("SafeItem"));
        Assert.Equal(new Vector3(0, 1.5f, 1.5f), Find("HelpBox").transform.position);
        Play("drag 0 100");
        Assert.Equal(UIManager.GameState.InGame, UIManager.gameState);
    }

    [Fact]
    public void EndTriggerPassesAndBuildsTheNextLevel()
    {
        string printed = Printed(() => Play("drag 0 200", "hit End"));
        Assert.Equal(UIManager.GameState.Pass, UIManager.gameState);
        Assert.Equal(0, BallMove.Instance.bowlingBall.velocity.sqrMagnitude);
        Assert.Equal("pass", AudioManager.Instance.effectSource.clip.name);
        Assert.Contains("particles: pass effect played", printed);
        // Passing saves level 2 as the best unlocked level straight away, before the next level
        // appears.
        Assert.Equal(2, PlayerPrefs.GetInt("BestUnlockedLevel", 1));
        // The next level is built between 1.9 and 2.1 seconds after the pass.
        Play("wait 1.9");
        Assert.Equal("Level1(Clone)", LevelManager.Instance.GetCurrentLevel().name);
        Play("wait 0.2");
        Assert.Equal("Level2(Clone)", LevelManager.Instance.GetCurrentLevel().name);
        Assert.Equal(("2", "3", UIManager.GameState.Start), (ui.fromLevelNum.text, ui.toLevelNum.text, UIManager.gameState));
    }

    [Fact]
    public void LevelsPastTheListCycle()
    {
        // Numbers past the prefab list map back onto earlier prefabs: 4 gives Level3 and 5 gives
        // Level2.
        LevelManager.Instance.InstantiateNewLevel(4);
        Assert.Equal("Level3(Clone)", LevelManager.Instance.GetCurrentLevel().name);
        LevelManager.Instance.InstantiateNewLevel(5);
        Assert.Equal("Level2(Clone)", LevelManager.Instance.GetCurrentLevel().name);
        // Only one active Terminal remains, so the previous level was removed.
        Assert.Single(LevelManager.Instance.levelParent.GetComponentsInChildren<Terminal>(false));
    }

    [Fact]
    public void NewSkinsAreOfferedOneAfterAnotherFloorsFirst()
    {
        // 100 pins afford 3 floors and level 3 earns 2 balls. The offers are floors 2 and 3, then
        // ball 2, shown one at a time while the state is Blank.
        Reload(("PinNum", 100), ("BestUnlockedLevel", 3));
        Assert.Equal(UIManager.GameState.Blank, UIManager.gameState);
        Assert.Equal("floorShop2", ui.newSkinImg.sprite.name);
        Play("click NewSkinOKBtn");
        Assert.Equal(("floor2", 2), (ui.floorMat.mainTexture.name, PlayerPrefs.GetInt("InUseFloorNum", 1)));
        Assert.Equal("floorShop3", ui.newSkinImg.sprite.name);
        // Declining floor 3 keeps floor 2 and moves on to the ball offer.
        Play("click NewSkinNoBtn");
        Assert.Equal(("floor2", "ballShop2"), (ui.floorMat.mainTexture.name, ui.newSkinImg.sprite.name));
        Play("click NewSkinOKBtn");
        Assert.Equal("ball2", ui.ballMat.mainTexture.name);
        Assert.False(ui.newSkinPnl.activeSelf);
        Assert.Equal(UIManager.GameState.Start, UIManager.gameState);
    }

    [Fact]
    public void FloorShopUnlocksByPinsAndPicksSkins()
    {
        Reload(("PinNum", 100), ("LastFloorGet", 3));
        Play("click FloorShopBtn");
        Assert.True(ui.floorShop.activeSelf && ui.closeShopBtn.activeSelf);
        // The labels show pin costs. With 100 pins, the x100 floor is open and the x200 floor is
        // locked.
        Assert.Equal(("FREE", "x50", "x100", "x200"), (Label("Floor").text, Label("Floor (1)").text, Label("Floor (2)").text, Label("Floor (3)").text));
        Assert.Equal((false, true), (Locked("Floor (2)"), Locked("Floor (3)")));

        // Clicking the locked floor leaves floor1 in use.
        Play("click Floor (3)");
        Assert.Equal("floor1", ui.floorMat.mainTexture.name);
        Play("click Floor (2)");
        Assert.Equal(("floor3", 3), (ui.floorMat.mainTexture.name, PlayerPrefs.GetInt("InUseFloorNum", 1)));
        Assert.True(Find("Floor (2)").GetComponent<SkinBtn>().inUseImg.gameObject.activeSelf);
        Assert.False(Find("Floor").GetComponent<SkinBtn>().inUseImg.gameObject.activeSelf);
        // Clicking the floor already in use closes the shop.
        Play("click Floor (2)");
        Assert.False(ui.floorShop.activeSelf);

        // FloorShopBtn toggles, so two clicks leave the shop and its close button hidden.
        Play("click FloorShopBtn", "click FloorShopBtn");
        Assert.False(ui.floorShop.activeSelf || ui.closeShopBtn.activeSelf);
        Assert.Equal(UIManager.GameState.Start, UIManager.gameState);
    }

    [Fact]
    public void BallShopUnlocksByBestLevel()
    {
        Reload(("BestUnlockedLevel", 8), ("LastBallGet", 3));
        Play("click BallShopBtn");
        // Ball skins unlock by best level. Level 8 opens "LEVEL 8" but not "LEVEL 18".
        Assert.Equal(("FREE", "LEVEL 3", "LEVEL 8", "LEVEL 18"), (Label("BallSkin").text, Label("BallSkin (1)").text, Label("BallSkin (2)").text, Label("BallSkin (3)").text));
        Assert.Equal((false, true), (Locked("BallSkin (2)"), Locked("BallSkin (3)")));
        Play("click BallSkin (2)");
        Assert.Equal(("ball3", 3), (ui.ballMat.mainTexture.name, PlayerPrefs.GetInt("InUseBallNum", 1)));
    }

    [Fact]
    public void SoundButtonFlipsStateIconAndMutes()
    {
        AudioManager audio = AudioManager.Instance;
        Play("click SoundBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("SoundState", 1));
        Assert.Equal("soundOff", Find("SoundBtn").GetComponent<Image>().sprite.name);
        Assert.True(audio.bgSource.mute && audio.effectSource.mute && audio.secondEffectSource.mute);
        // The click that muted sound still set the click clip.
        Assert.Equal("click", audio.effectSource.clip.name);

        // Clearing the clip first means a null afterwards proves TouchingBtn played nothing while
        // muted.
        audio.effectSource.clip = null;
        Play("click TouchingBtn");
        Assert.Null(audio.effectSource.clip);
        Play("click SoundBtn");
        Assert.False(audio.bgSource.mute);
        Assert.Equal("soundOn", Find("SoundBtn").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void VideoButtonClosesShopAndRewardsFiftyPins()
    {
        // The video reward raises pins to 50. That affords floor 2, so a floorShop2 offer follows.
        Play("click BallShopBtn", "click VideoBtn");
        Assert.False(ui.ballShop.activeSelf);
        Assert.Equal(("50", 50), (ui.pinNumText.text, PlayerPrefs.GetInt("PinNum", 0)));
        Assert.Equal("floorShop2", ui.newSkinImg.sprite.name);
    }

    [Fact]
    public void ChineseSystemSwitchesTexts()
    {
        CultureInfo was = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
        try
        {
            // The culture is restored in finally before any assertion, so a failure cannot leak
            // zh-CN into later tests. The texts stay switched because they were set during load.
            Reload();
        }
        finally
        {
            CultureInfo.CurrentUICulture = was;
        }
        Assert.Equal("拖动开始", Find("Hint").GetComponent<Text>().text);
    }

    [Fact]
    public void DelayHideHidesAfterTheGivenSeconds()
    {
        GameObject intro = BallMove.Instance.intro;
        // Checks the timing on both sides: still shown at 0.9 s, hidden by 1.1 s.
        LevelManager.Instance.DelayHide(intro, 1);
        Play("wait 0.9");
        Assert.True(intro.activeSelf);
        Play("wait 0.2");
        Assert.False(intro.activeSelf);
    }

    [Fact]
    public void ObstaclesAndEndDoNothingOutOfPlayAndSafeItemsNever()
    {
        // Outside play, obstacles and End change nothing, and the best level stays 1.
        Play("hit Item", "hit End");
        Assert.Equal(UIManager.GameState.Start, UIManager.gameState);
        Assert.Equal(1, PlayerPrefs.GetInt("BestUnlockedLevel", 1));
        // During play, SafeItem neither ends the run nor swaps in the hit material.
        Play("drag 0 100", "hit SafeItem");
        Assert.Equal(UIManager.GameState.InGame, UIManager.gameState);
        Assert.Equal("itemMat", Find("SafeItem").GetComponent<MeshRenderer>().materials[0].name);
    }

    [Fact]
    public void UnlockCountsFollowPinsAndLevels()
    {
        // Pin thresholds: 49 → 1, 50 → 2, 100 → 3, 250 → 4, and 5000 gives 12.
        Assert.Equal(new[] { 1, 2, 3, 4, 12 }, new[] { 49, 50, 100, 250, 5000 }.Select(ui.PinNumToUnlockFloorNum));
        // The level steps 3, 8 and 18 match the ball shop's "LEVEL" labels, and level 500 gives
        // 12.
        Assert.Equal(new[] { 1, 2, 3, 4, 12 }, new[] { 2, 3, 8, 18, 500 }.Select(ui.LevelNumToBallNum));
    }
}
