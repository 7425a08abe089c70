/*
 * Holds the static gameState that gates input, movement and collision handling in the other
 * components. At launch it builds the best unlocked level and restores the saved floor and ball
 * textures. StartGame moves to InGame. TryToEndGame moves to Revive and opens the revive panel.
 * PassLevel moves to Pass and builds the next level after 2 seconds. EndGame returns to Start with
 * a fresh copy of the same level. It also converts pin totals and level numbers into unlocked skin
 * counts and offers newly unlocked skins one at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using SC;
using DG.Tweening;


public class UIManager : SingletonBehaviour<UIManager>
{
    public enum GameState
    {
        Start,
        InGame,
        Revive,
        Pass,
        Blank
    }

    public LevelManager levelManager;

    /// <summary>
    /// Static so other components can read it without Instance; until something sets it, it holds
    /// Start, the first enum member.
    /// </summary>
    public static GameState gameState;

    public GameObject startPnl;

    public GameObject inGamePnl;

    public GameObject revivePnl;

    public Text pinNumText;

    public Text fromLevelNum;
    public Text toLevelNum;
    public Image fillLevelImg;
    public Text floorLevelNum;
    public Transform ball;

    public Material clidItemMat;

    public Sprite[] floorShopSprites;

    public Texture[] floorTextures;

    public Material floorMat;

    public GameObject floorShop;

    public GameObject closeShopBtn;


    public Sprite[] ballShopSprites;

    public Texture[] ballTextures;

    public Material ballMat;

    public GameObject ballShop;


    private bool isFloor;

    private int currentNewSkinIndex;

    public GameObject newSkinPnl;

    public Image newSkinImg;

    public AudioClip passClip;

    public AudioClip failClip;

	public override void Awake()
	{
		base.Awake();
	}

	void Start()
    {
		//锁60帧
        Application.targetFrameRate = 60;

        startPnl.SetActive(true);
        inGamePnl.SetActive(true);


        ShowPinNum();
        // Play always resumes at BestUnlockedLevel, not at LastPlayLevelNum.
        levelManager.currentLevelNum = PlayerPrefs.GetInt("BestUnlockedLevel", 1);
        levelManager.InstantiateNewLevel(levelManager.currentLevelNum);

        ShowLevelNum();

        //根据之前保存的地板数量显示
        int floorSkinNum = PlayerPrefs.GetInt("InUseFloorNum", 1);
        // Saved skin numbers are 1-based, while the texture arrays are 0-based.
        UIManager.Instance.ChangeFloorTex(floorSkinNum - 1);

        int ballSkinNum = PlayerPrefs.GetInt("InUseBallNum", 1);
        UIManager.Instance.ChangeBallTex(ballSkinNum - 1);

		Advertisement.Instance.InitAdsInGame();
        Advertisement.Instance.ShowAdmobBar();
    }

    public void StartGame()
    {
        gameState = GameState.InGame;
        startPnl.SetActive(false);
        inGamePnl.SetActive(true);
    }

    public void EndGame()
    {
        gameState = GameState.Start;
        // Only PassLevel advances currentLevelNum, so ending a run rebuilds the same level.
        levelManager.InstantiateNewLevel(levelManager.currentLevelNum);
        startPnl.SetActive(true);
        
        ShowLevelNum();

        BallMove.Instance.Reset();

        Advertisement.Instance.ShowInterstitialInDuration();
    }

    public void TryToEndGame()
    {
        gameState = GameState.Revive;
        // Setting Revive at once makes Item and Ball ignore further contacts, while the panel
        // appears 0.85 seconds later.
        Invoke("ToRevive", 0.85f);
        BallMove.Instance.EndBallMove();

        // DOTween arguments: 0.5 s duration, strength 1, vibrato 10, randomness 30, fading out.
        Camera.main.DOShakePosition(0.5f, 1f, 10, 30, true);
    }

    public void ToRevive()
    {
        revivePnl.SetActive(true);
    }

    public void PassLevel()
    {
        gameState = GameState.Pass;
        fillLevelImg.fillAmount = 1;
        BallMove.Instance.EndBallMove();

        // The unlock happens at once, so ToNextLevel builds currentLevelNum, which is already the
        // next level.
        levelManager.UnlockNextLevel();

        Invoke("ToNextLevel", 2f);
    }

    public void ToNextLevel()
    {
        gameState = GameState.Start;
        levelManager.InstantiateNewLevel(levelManager.currentLevelNum);
        startPnl.SetActive(true);

        ShowLevelNum();
       

        BallMove.Instance.Reset();
    }

    public void AddPinNum()
    {
        int storedPinNum = PlayerPrefs.GetInt("PinNum", 0);
        // Pre-increment means the stored and displayed value is the new total.
        PlayerPrefs.SetInt("PinNum", ++storedPinNum);
        pinNumText.text = "" + storedPinNum;
    }

    public void ShowPinNum()
    {
        int storedPinNum = PlayerPrefs.GetInt("PinNum", 0);
        pinNumText.text = "" + storedPinNum;
    }

    public void ShowLevelNum()
    {
        fromLevelNum.text = "" + levelManager.currentLevelNum;
        toLevelNum.text = "" + (levelManager.currentLevelNum + 1);
        floorLevelNum.text = "LEVEL " + levelManager.currentLevelNum;

        // Because the skin check runs here, a new-skin offer can pop up each time the level
        // numbers are shown.
        CheckShowSkinPnl();
    }

    /// <summary>
    /// Offers at most one new skin per call, checking floors before balls. LastFloorGet and
    /// LastBallGet count how many skins have been offered. The OK and No handlers call this again,
    /// chaining through every pending skin; if pins jump from 40 to 250, floorNum is 4 against 1
    /// offered, so skins 2, 3 and 4 come in turn.
    /// </summary>
    public void CheckShowSkinPnl()
    {
        int lastFloorNum = PlayerPrefs.GetInt("LastFloorGet", 1);
        int floorNum = PinNumToUnlockFloorNum(PlayerPrefs.GetInt("PinNum", 0));

        if (lastFloorNum < floorNum)
        {
            isFloor = true;
            lastFloorNum++;

            PlayerPrefs.SetInt("LastFloorGet", lastFloorNum);
            currentNewSkinIndex = lastFloorNum - 1;

            ShowNewSkinPnl(currentNewSkinIndex);
        }
        else
        {
            int lastBallNum = PlayerPrefs.GetInt("LastBallGet", 1);
            int ballNum = LevelNumToBallNum(LevelManager.Instance.currentLevelNum);

            if(lastBallNum < ballNum)
            {
                isFloor = false;
                lastBallNum++;

                PlayerPrefs.SetInt("LastBallGet", lastBallNum);
                currentNewSkinIndex = lastBallNum - 1;

                ShowNewSkinPnl(currentNewSkinIndex);
            }
        }
    }

    public void ShowNewSkinPnl(int skinIndex)
    {
        if(isFloor)
        {
            newSkinImg.sprite = floorShopSprites[skinIndex];
        }
        else
        {
            newSkinImg.sprite = ballShopSprites[skinIndex];
        }
        newSkinPnl.SetActive(true);
        // Blank keeps the game from starting while the panel is open.
        gameState = GameState.Blank;
    }

    /// <summary>
    /// Below 50 pins gives 1 and 50 to 99 gives 2; from 100 it is pins/100 + 2, so 100 gives 3 and
    /// 250 gives 4, capped at 12.
    /// </summary>
    public int PinNumToUnlockFloorNum(int pinNum)
    {
        if(pinNum >= 100)
        {
            return Mathf.Clamp(pinNum / 100 + 2, 1, 12);
        }
        else if(pinNum >= 50)
        {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// Levels 1 to 2 give 1 and 3 to 7 give 2; from level 8 it is (level+2)/10 + 2, so 8 to 17 give
    /// 3 and 18 gives 4, capped at 12.
    /// </summary>
    public int LevelNumToBallNum(int levelNum)
    {
        if(levelNum + 2 >= 10)
        {
            int num = (levelNum + 2) / 10 + 2;
            return Mathf.Clamp(num, 1, 12);
        }
        else if(levelNum + 2 >=5)
        {
            return 2;
        }
        return 1;
    }

    public void UpdateFillImg(float progress)
    {
        fillLevelImg.fillAmount = progress;
    }

    public void ChangeFloorTex(int index)
    {
        floorMat.mainTexture = floorTextures[index];
    }

    public void ChangeBallTex(int index)
    {
        ballMat.mainTexture = ballTextures[index];
    }

    public void ShowFloorShop()
    {
        // Works as a toggle: if the state is already Blank, from any cause, the call closes the
        // shops and returns to Start instead.
        if(gameState == GameState.Blank)
        {
            CloseShop();
            return;
        }
        gameState = GameState.Blank;
        closeShopBtn.SetActive(true);
        floorShop.SetActive(true);
    }

    public void ShowBallShop()
    {
        if (gameState == GameState.Blank)
        {
            CloseShop();
            return;
        }
        gameState = GameState.Blank;
        closeShopBtn.SetActive(true);
        ballShop.SetActive(true);
    }

    public void CloseShop()
    {
        // Always sets Start, whatever state came before.
        gameState = GameState.Start;
        floorShop.SetActive(false);
        ballShop.SetActive(false);
        closeShopBtn.SetActive(false);
    }

    public void PlayPassSound()
    {
        AudioManager.Instance.PlayAudioClip(passClip);
    }

    public void PlayFailSound()
    {
        AudioManager.Instance.PlayAudioClip(failClip);
    }

    public void OnNewSkinOKClick()
    {
        if(isFloor)
        {
            ChangeFloorTex(currentNewSkinIndex);
            // Saved skin numbers are 1-based, so the 0-based index is stored plus one.
            PlayerPrefs.SetInt("InUseFloorNum", currentNewSkinIndex + 1);
        }
        else
        {
            ChangeBallTex(currentNewSkinIndex);
            PlayerPrefs.SetInt("InUseBallNum", currentNewSkinIndex + 1);
        }

        newSkinPnl.SetActive(false);
        gameState = GameState.Start;

        CheckShowSkinPnl();
    }

    public void OnNewSkinNoClick()
    {
        newSkinPnl.SetActive(false);
        gameState = GameState.Start;

        CheckShowSkinPnl();
    }

    public void OnVideoBtnClick()
    {
        CloseShop();
        Advertisement.Instance.rewardedDelegate = OnVideoCallBack;
        Advertisement.Instance.ShowRewardedVideo();
    }

	/// <summary>
	/// Adds 50 pins; for example 60 becomes 110, which crosses the 100 mark and lets the check
	/// below offer floor skin 3.
	/// </summary>
	public void OnVideoCallBack(string none)
	{
		int pinNum = PlayerPrefs.GetInt("PinNum", 0);
		pinNum += 50;
		PlayerPrefs.SetInt("PinNum", pinNum);
		pinNumText.text = "" + pinNum;

        CheckShowSkinPnl();
    }
}
