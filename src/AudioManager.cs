/*
 * Starts the background music, attaches a shared click sound to every button under the canvas
 * except those named TouchingBtn, and plays other clips through two effect sources, so a second
 * clip can sound without cutting off the first. All three sources are muted or unmuted from the
 * SoundState preference, once at Start and again whenever SetSoundAccordingState is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : SingletonBehaviour<AudioManager>
{

    public AudioSource bgSource;
    public AudioClip bgClip;

    public AudioSource effectSource;

    public AudioSource secondEffectSource;

    public Transform canvas;
    private Button[] allBtns;

    public AudioClip btnClip;

    void Start()
    {
        bgSource.clip = bgClip;
        bgSource.Play();

        // Passing true includes inactive buttons, so panels that are hidden at startup still get
        // the click sound.
        allBtns = canvas.GetComponentsInChildren<Button>(true);
        foreach (Button btn in allBtns)
        {
            if (btn.gameObject.name != "TouchingBtn")
            {
                btn.onClick.AddListener(OnEveryBtnClick);
            }
        }
        SetSoundAccordingState();
    }

    void OnEveryBtnClick()
    {
        // Button clicks share effectSource with PlayAudioClip, so a click replaces whatever clip
        // that source was playing.
        effectSource.clip = btnClip;
        effectSource.Play();
    }

    //通过第一个Source播放音效
    public void PlayAudioClip(AudioClip clip)
    {
        effectSource.clip = clip;
        effectSource.Play();
    }


    //通过第二个Source播放音效
    public void PlayAudioClipBySecondSource(AudioClip clip)
    {
        secondEffectSource.clip = clip;
        secondEffectSource.Play();
    }

    //根据音乐状态设置各个source的状态
    public void SetSoundAccordingState()
    {
        // A missing SoundState key reads as 1, so sound starts on and only an explicit 0 mutes.
        if (PlayerPrefs.GetInt("SoundState", 1) == 0)
        {
            bgSource.mute = true;
            effectSource.mute = true;
            secondEffectSource.mute = true;
        }
        else
        {
            bgSource.mute = false;
            effectSource.mute = false;
            secondEffectSource.mute = false;
        }
    }
}
