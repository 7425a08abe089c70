/*
 * Places the level-pass effect object at a given position and fires the pass effect by calling
 * Test on ForkParticlePlugin.
 */
using UnityEngine;
using DG.Tweening;

public class EffectManager : SingletonBehaviour<EffectManager>
{
    public GameObject passEffect;

    public void SetPassEffectPos(Vector3 pos)
    {
        passEffect.transform.position = pos;
    }

    public void ShowPassEffect()
    {
        ForkParticlePlugin.Instance.Test();
    }
}
