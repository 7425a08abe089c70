/*
 * Drives one floor-skin button in the shop. The skin number comes from the GameObject name, and
 * the lock state comes from how many floor skins the stored pin total allows. A click stores the
 * choice in InUseFloorNum and retextures the floor. The lock and in-use markers refresh each time
 * the button is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinBtn : MonoBehaviour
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
        skinImg.sprite = UIManager.Instance.floorShopSprites[_skinNum-1];
    }

    public void OnSkinBtnClick()
    {
        // The unlocked count comes from UIManager.PinNumToUnlockFloorNum applied to the saved
        // PinNum, which defaults to 0.
        bool isUnlock = _skinNum <= UIManager.Instance.PinNumToUnlockFloorNum(PlayerPrefs.GetInt("PinNum", 0));
        if(isUnlock)
        {
            int lastSkinNum = PlayerPrefs.GetInt("InUseFloorNum", 1);
            PlayerPrefs.SetInt("InUseFloorNum", _skinNum);

            // Picking the floor already in use only closes the shop.
            if(lastSkinNum == _skinNum)
            {
                UIManager.Instance.CloseShop();
                return;
            }

            // Relies on sibling order matching skin number, so child lastSkinNum-1 is the button
            // of the floor used until now.
            transform.parent.GetChild(lastSkinNum-1).GetComponent<SkinBtn>().inUseImg.gameObject.SetActive(false);
            inUseImg.gameObject.SetActive(true);

            UIManager.Instance.ChangeFloorTex(_skinNum - 1);
        }
    }

    private void GetSkinNumFromName()
    {
        if (gameObject.name.Contains("(") || gameObject.name.Contains(")"))
        {
            // A name such as "Btn (2)" yields copy index 2 and so skin 3; a name without
            // parentheses is skin 1.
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
        int allUnlockSkinNum = UIManager.Instance.PinNumToUnlockFloorNum(PlayerPrefs.GetInt("PinNum", 0));
        if (_skinNum <= allUnlockSkinNum)
        {
            lockImg.gameObject.SetActive(false);
        }
        else
        {
            lockImg.gameObject.SetActive(true);
        }
        if(_skinNum == 1)
        {
            unlockNum.text = "FREE";
        }
        else if (_skinNum == 2)
        {
            unlockNum.text = "x50";
        }
        else
        {
            // Labels match PinNumToUnlockFloorNum: skin 2 needs 50 pins, skin 3 needs 100 and skin
            // 4 needs 200.
            unlockNum.text = "x" + (_skinNum - 2) * 100;
        }

        int inUseSkinNum = PlayerPrefs.GetInt("InUseFloorNum", 1);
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
