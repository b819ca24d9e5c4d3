/*
 * Picks a weighted random idle animation for a menu monster from an inspector-set list, and steers
 * away from an immediate repeat of the same entry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 메뉴화면에서 몬스터들을 에니메이션 시킬수 있는 클래스 
/// </summary>
public class MenuIdleAnimation : MonoBehaviour
{
    [System.Serializable]
    public class MenuIdleAnimationInfo
    {

        public AnimationClip idleAnimationClip;
        public float             playPercent;
        public bool              isBattleAnimation;                             
    }
    #region 변수 들 
    public MonsterFSM ownerMonster;
    public List<MenuIdleAnimationInfo> animationList;
 
    private MenuIdleAnimationInfo previosAnimInfo;
    #endregion 

    #region public method 

    public void Init()
    {        
        ownerMonster = transform.GetComponent<MonsterFSM>();
        float totPercent = 0;
        // Turns each playPercent into a running total, so 0.2, 0.3, 0.5 become 0.2, 0.5, 1.0;
        // running Init again would add the totals a second time.
        for (int i = 0; i < animationList.Count; ++i)
        {
            animationList[i].playPercent += totPercent;
            totPercent = animationList[i].playPercent;
        }
    }
    //실행할 에니메이션을 반환해준다.
    public MenuIdleAnimationInfo GetCurrentAnimationClass() 
    {        
        // With totals 0.2, 0.5, 1.0, a roll of 0.4 selects the second entry, and rolls above the
        // final total fall through to the last entry.
        float randomPercent = Random.Range(0.01f, 1f);        
        
        for (int i = 0; i < animationList.Count; ++i)
        {
            if (randomPercent <= animationList[i].playPercent)
            {
                if (previosAnimInfo != null)
                {
                    // A repeat of the previous pick returns the last entry instead, without
                    // updating previosAnimInfo.
                    if (previosAnimInfo.playPercent == animationList[i].playPercent) 
                    {
                        return animationList[animationList.Count - 1];
                    }
                }

                previosAnimInfo = animationList[i];
                return animationList[i];
            }            
        }

        return animationList[animationList.Count-1];
    }
    #endregion 

}
