/*
 * Measures level progress from the end marker's Z position. Enabling the marker captures its
 * starting Z, resets the fill bar and moves the pass effect to the marker. Each frame in play, the
 * fill shows how far Z has moved toward zero.
 */
using UnityEngine;

public class Terminal : MonoBehaviour
{
    private float initPosZ;
    private void OnEnable()
    {
        initPosZ = transform.position.z;

        UIManager.Instance.UpdateFillImg(0);
        Vector3 passPos = new Vector3(0, 0, transform.position.z);
        EffectManager.Instance.SetPassEffectPos(passPos);
    }
    private void Update()
    {
        if(UIManager.gameState == UIManager.GameState.InGame)
        {
            // For example, initPosZ 100 and a current z of 25 give 0.75; a z past zero would
            // exceed 1, so the value is clamped.
            float progress = 1 - transform.position.z / initPosZ;
            float clampProgress = Mathf.Clamp(progress, 0, 1);
            UIManager.Instance.UpdateFillImg(clampProgress);
        }
    }
}
