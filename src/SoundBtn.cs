/*
 * Toggles the SoundState preference between 1 and 0 and shows the matching sprite, refreshing on
 * each enable. The button does not mute anything itself; AudioManager applies the stored state
 * when SetSoundAccordingState runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundBtn : MonoBehaviour
{
    //音效开的图片
    public Sprite soundOnSprite;
    //音效关的图片
    public Sprite soundOffSprite;

    //音效在面板上的显示
    public Image soundImg;

    private void OnEnable()
    {
        ShowSoundSpriteInSoundState();
    }

    public void OnSoundBtnClick()
    {
        // A missing key counts as 1 (on), so the first click turns sound off.
        if (PlayerPrefs.GetInt("SoundState", 1) == 1)
        {
            PlayerPrefs.SetInt("SoundState", 0);
        }
        else
        {
            PlayerPrefs.SetInt("SoundState", 1);
        }
        ShowSoundSpriteInSoundState();
    }

    private void ShowSoundSpriteInSoundState()
    {
        if (PlayerPrefs.GetInt("SoundState", 1) == 0)
        {
            soundImg.sprite = soundOffSprite;
        }
        else
        {
            soundImg.sprite = soundOnSprite;
        }
    }
}
