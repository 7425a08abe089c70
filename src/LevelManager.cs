/*
 * Spawns the prefab for a level number under levelParent, destroys the previous clone first, and
 * records the level in PlayerPrefs. Level numbers beyond the array wrap around over indices 1 to
 * Length-1, so the first prefab is used only for level 1. UnlockNextLevel advances
 * currentLevelNum, which UIManager then uses to build the next level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SC;

public class LevelManager : SingletonBehaviour<LevelManager>
{
    public GameObject[] levels;

    private GameObject currentLevelPrefab;

    GameObject lastClonedLevel;

    public Transform levelParent;

    [HideInInspector]
    public int currentLevelNum = 1;

    public void InstantiateNewLevel(int levelNum)
    {
        //记录当前关卡
        PlayerPrefs.SetInt("LastPlayLevelNum", levelNum);
        currentLevelNum = levelNum;
        //如果已经存在之前的关卡，先将其销毁
        DestroyOldLevel();

        levelParent.position = Vector3.zero;

        int levelIndex = 0;
        int loopNum = 0;
        if (levelNum > levels.Length)
        {
            // With 10 prefabs, level 11 gives 11 % 9 = 2 and so index 2, while level 18 gives 0
            // and so index 9, the last prefab.
            loopNum = levelNum % (levels.Length - 1);
            levelIndex = loopNum == 0 ? levels.Length - 1 : loopNum;
        }
        else
        {
            levelIndex = levelNum - 1;
        }

        currentLevelPrefab = levels[levelIndex];
        lastClonedLevel = GameObject.Instantiate(currentLevelPrefab, levelParent);
    }

    //销毁当前关卡
    public void DestroyOldLevel()
    {
        if (lastClonedLevel != null)
        {
            Destroy(lastClonedLevel);
        }
    }

    //解锁下一个关卡
    public void UnlockNextLevel()
    {
        currentLevelNum++;
        // BestUnlockedLevel is overwritten with the incremented number; it is not compared with
        // the stored value.
        PlayerPrefs.SetInt("BestUnlockedLevel", currentLevelNum);
    }

    public GameObject GetCurrentLevel()
    {
        return lastClonedLevel;
    }

    /// <summary>
    /// The wait runs as a coroutine on this component, so it ends early if this object is disabled
    /// or destroyed.
    /// </summary>
    public void DelayHide(GameObject obj, float dur)
    {
        StartCoroutine(Hide(obj, dur));
    }

    IEnumerator Hide(GameObject obj, float dur)
    {
        yield return new WaitForSeconds(dur);
        obj.SetActive(false);
    }
}
