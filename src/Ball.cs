/*
 * When the ball enters a trigger tagged End during play, it asks UIManager to pass the level and
 * play the pass sound, and it shows the pass effect.
 */
using UnityEngine;

public class Ball : SingletonBehaviour<Ball>
{
    private void OnTriggerEnter(Collider other)
    {
        if (UIManager.gameState != UIManager.GameState.InGame)
        {
            return;
        }
        if(other.gameObject.tag == "End")
        {
            UIManager.Instance.PassLevel();
            UIManager.Instance.PlayPassSound();
            EffectManager.Instance.ShowPassEffect();
        }
    }
}
