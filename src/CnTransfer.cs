/*
 * Replaces a UI Text's string and font size, or an Image's sprite, with Chinese versions when
 * LanguageManager reports a Chinese system language; otherwise the Inspector content stays. Awake
 * caches whichever of the two components is on this GameObject, and Start makes the swap once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CnTransfer : MonoBehaviour
{

    private Text languageText;

    private Image languageImage;


    [Header("用来替换的strng ---")]
    public string cnString;

    [Header("用来替换的sprite --- ")]
    public Sprite cnSprite;
    public bool setNativeSize;

    [Header("显示的中文Text")]
    public Text cnText;

    public int fontSize = 60;

    private void Awake()
    {
        languageText = GetComponent<Text>();
        languageImage = GetComponent<Image>();
    }

    void Start()
    {
        //if not system is zh-cn, use english
        if (LanguageManager.isChineseVersion)
        {
            // A missing Text component or an empty cnString skips the text swap, so an object can
            // supply only a sprite.
            if (languageText != null && cnString != string.Empty)
            {
                languageText.text = cnString;
                languageText.fontSize = fontSize;
            }

            if (languageImage != null && cnSprite != null)
            {
                languageImage.sprite = cnSprite;
                if (setNativeSize)
                {
                    languageImage.SetNativeSize();
                }
            }
        }
    }
}
