using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the revive countdown. Each enable refills the radial image and hides the close button for
/// 1.5 seconds. While the state is Revive, the fill drains over reviveTime seconds and the game
/// ends when it runs out. ReviveContinue shows a rewarded video; its callback hides the panel and
/// revives the ball in the Start state.
/// </summary>
public class RevivePnl : SingletonBehaviour<RevivePnl>
{
    public Image revivingCdImg;

    public Button reviveXBtn;

    private float timeSinceRevive;

    public float reviveTime = 5;

    private void OnEnable()
    {
        revivingCdImg.fillAmount = 1;
        timeSinceRevive = 0;

        reviveXBtn.gameObject.SetActive(false);
        Invoke("ShowXBtn", 1.5f);
    }

    void Update()
    {
        if (UIManager.gameState == UIManager.GameState.Revive)
        {
            if (timeSinceRevive < reviveTime)
            {
                timeSinceRevive += Time.deltaTime;

                // The fill is the remaining share of the time: with reviveTime 5 and 2 seconds
                // gone it shows 0.6.
                revivingCdImg.fillAmount = (reviveTime - timeSinceRevive) / reviveTime;
            }
            else
            {
                StopRevive();
            }
        }
    }

    public void StopRevive()
    {
        gameObject.SetActive(false);
        UIManager.Instance.EndGame();
    }

    public void ReviveContinue()
    {
        // Blank stops this countdown and BallMove's input while the video plays.
        UIManager.gameState = UIManager.GameState.Blank;
        Advertisement.Instance.rewardedDelegate = ContinueCallback;
        Advertisement.Instance.ShowRewardedVideo();
    }

	private void ContinueCallback(string no) {
		
        gameObject.SetActive(false);
        UIManager.gameState = UIManager.GameState.Start;

        BallMove.Instance.Revive();
    }

    private void ShowXBtn()
    {
        reviveXBtn.gameObject.SetActive(true);
    }
}
