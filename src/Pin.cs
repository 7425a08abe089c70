/*
 * Counts a pin as knocked once any Euler angle leaves the band within 10 degrees of upright: for
 * example, x at 355 is upright and x at 15 is knocked. It reports to UIManager.AddPinNum once,
 * then stops checking.
 */
using UnityEngine;

public class Pin : MonoBehaviour
{
    private bool isKnocked;

    private void Update()
    {
        if (isKnocked)
        {
            return;
        }

        bool isKnockByX = transform.eulerAngles.x > 10 && transform.eulerAngles.x < 350;

        bool isKnockByY = transform.eulerAngles.y > 10 && transform.eulerAngles.y < 350;

        bool isKnockByZ = transform.eulerAngles.z > 10 && transform.eulerAngles.z < 350;

        if (isKnockByX || isKnockByY || isKnockByZ)
        {
            isKnocked = true;
            UIManager.Instance.AddPinNum();
        }
    }
}
