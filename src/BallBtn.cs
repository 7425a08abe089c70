/*
 * Drives one ball-skin button in the shop. The skin number comes from the GameObject name, and the
 * lock state comes from how many ball skins the best unlocked level allows. A click stores the
 * chosen skin in InUseBallNum and retextures the ball. The lock and in-use markers refresh each
 * time the button is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallBtn : MonoBehaviour
{
    private int _skinNum;

    public Image inUseImg;

    public Image skinImg;

    public Image lockImg;

    public Text unlockNum;

    private void Awake()
    {
        GetSkinNumFromName();
    }

    private void OnEnable()
    {
        SetBtnSprite();
    }

    void Start()
    {
        skinImg.sprite = UIManager.Instance.ballShopSprites[_skinNum - 1];
    }

    public void OnSkinBtnClick()
    {
        // Skin numbers are 1-based; the unlocked count comes from UIManager.LevelNumToBallNum
        // applied to BestUnlockedLevel.
        bool isUnlock = _skinNum <= UIManager.Instance.LevelNumToBallNum(PlayerPrefs.GetInt("BestUnlockedLevel", 1));
        if (isUnlock)
        {
            int lastSkinNum = PlayerPrefs.GetInt("InUseBallNum", 1);
            PlayerPrefs.SetInt("InUseBallNum", _skinNum);

            // Picking the skin already in use only closes the shop and leaves the markers as they
            // are.
            if (lastSkinNum == _skinNum)
            {
                UIManager.Instance.CloseShop();
                return;
            }

            // Relies on sibling order matching skin number, so child lastSkinNum-1 is the button
            // of the skin used until now.
            transform.parent.GetChild(lastSkinNum - 1).GetComponent<BallBtn>().inUseImg.gameObject.SetActive(false);
            inUseImg.gameObject.SetActive(true);

            UIManager.Instance.ChangeBallTex(_skinNum - 1);
        }
    }

    private void GetSkinNumFromName()
    {
        if (gameObject.name.Contains("(") || gameObject.name.Contains(")"))
        {
            // A name such as "Btn (3)" splits into "Btn ", "3" and "", so copy index 3 becomes
            // skin 4; a name without parentheses is skin 1.
            string[] strTemp = gameObject.name.Split(new char[] { '(', ')' });
            _skinNum = int.Parse(strTemp[1]) + 1;
        }
        else
        {
            _skinNum = 1;
        }
    }

    private void SetBtnSprite()
    {
        int allUnlockSkinNum = UIManager.Instance.LevelNumToBallNum(PlayerPrefs.GetInt("BestUnlockedLevel", 1));
        if (_skinNum <= allUnlockSkinNum)
        {
            lockImg.gameObject.SetActive(false);
        }
        else
        {
            lockImg.gameObject.SetActive(true);
        }
        if (_skinNum == 1)
        {
            unlockNum.text = "FREE";
        }
        else if (_skinNum == 2)
        {
            unlockNum.text = "LEVEL " + 3;
        }
        else
        {
            // Labels match LevelNumToBallNum: skin 3 shows LEVEL 8 and skin 4 shows LEVEL 18,
            // following (skin-2)*10-2.
            unlockNum.text = "LEVEL " + ((_skinNum - 2) * 10 - 2);
        }

        int inUseSkinNum = PlayerPrefs.GetInt("InUseBallNum", 1);
        if (inUseSkinNum == _skinNum)
        {
            inUseImg.gameObject.SetActive(true);
        }
        else
        {
            inUseImg.gameObject.SetActive(false);
        }
    }
}
