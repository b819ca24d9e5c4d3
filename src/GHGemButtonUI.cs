/*
 * Shows a character's stamina as five icons and a label, with a static registry of every live
 * button. Start waits each frame until the global instance has loaded login data, then calls
 * RefreshUI. RefreshUI recolours the icons and restarts the label coroutine when forced, when the
 * class has changed, or when stamina is five or more. That coroutine shows an overflow count,
 * "MAX", or a countdown, and it adds one stamina itself every twenty minutes until there are five.
 * A click opens the stamina purchase window.
 */
using Hanoi;
using Server;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GHGemButtonUI : MonoBehaviour
{
    public enum CallWindowType
    {
        None,
        StageInfo,
    }
    public CallWindowType callWindowType;

    private GHGlobal gHGlobal;
    public UILabel uILabel;

    // 이 UGui뿐만아니라, 화살표, 회전, 광선등의 애니메이션들이 다활성화 되면 게임오브젝트 전체가 켜질때 한번에 재생한다.
    Animation[] anis;

    // 애니메이션에 사용될, 스태미너 수
    int currentValue;
    /// <summary>
    /// Shared by all buttons. Awake adds the button and recreates the list if it is null, and
    /// OnDestroy removes it, releasing the list and setting it to null once it is empty.
    /// </summary>
    public static BetterList<GHGemButtonUI> gHGemButtonUIs = new BetterList<GHGemButtonUI>();
    /// <summary>
    /// Starts as ERROR, so the first RefreshUI counts a real class as a change and starts the label
    /// coroutine.
    /// </summary>
    ClassType existingClass = ClassType.ERROR;
    /// <summary>
    /// Icon i is shown in white only while i is below the stamina count.
    /// </summary>
    UISprite[] stamina = new UISprite[5];

    #region unity function
    void Awake()
    {
        if (gHGemButtonUIs == null)
        {
            gHGemButtonUIs = new BetterList<GHGemButtonUI>();
        }
        if (gHGemButtonUIs.Contains(this) == false)
        {
            gHGemButtonUIs.Add(this);
        }

        if (uILabel == null)
            uILabel = transform.FindChild("Label").GetComponent<UILabel>();

        for (int i = 0; i < 5; i++)
        {
            // For example, i = 0 looks up the child "StaminaIcon1". If a child is missing,
            // GetComponent is called on null and throws.
            stamina[i] = transform.FindChild(string.Format("StaminaIcon{0}", (i + 1))).GetComponent<UISprite>();
        }

        anis = GetComponentsInChildren<Animation>();
    }
    void OnDestroy()
    {
        if (gHGemButtonUIs != null)
        {
            gHGemButtonUIs.Remove(this);
            if (gHGemButtonUIs.size == 0)
            {
                gHGemButtonUIs.Release();
                gHGemButtonUIs = null;
            }
        }
    }
    IEnumerator Start()
    {
        while (GHGlobal.instance == null
            || GHGlobal.instance.initLoginData == false)
        {
            yield return null;
        }
        gHGlobal = GHGlobal.instance;
        RefreshUI(false);
    }
    #endregion

    #region 스테미너 갱신 코루틴.
    // 화면 시작과 글로벌 갱신에 불린다.
    public void RefreshUI(bool forceUpdate)
    {
        // An inactive button returns early, and OnEnable refreshes it again when it is shown.
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        // 스태미너 갱신 처리.
        this.gHGlobal = GHGlobal.instance;
        GHGlobal.RefreshStageStamina();

        // UI에 애니메이션 재생. 
        foreach (var ani in anis)
        {
            if (ani != null)
                ani.Play();
        }

        if (GHGlobal.instance == null)
        {
            return;
        }
        // Guards the dictionary lookups that follow, which would throw on a missing class.
        if (GHGlobal.classAttributeMap.ContainsKey(GHGlobal.instance.userInfo.startCharacterClassType) == false)
        {
            return;
        }

        currentValue = this.gHGlobal.CurrentCharacterStamina;

        iconSetting();

        // 스테미너 이미지에 색 처리
        for (int i = 0; i < 5; i++)
        {
            // For example, stamina 3 leaves icons 0 to 2 white and gives icons 3 and 4 the dimmed
            // colour.
            stamina[i].color = i >= currentValue ? UIColor.tr20 : Color.white;
        }

        // 캐릭터가 직업 바꾼것에 대한 처리.
        ClassType nowClass = this.gHGlobal.userInfo.startCharacterClassType;
        Client.ClassAttribute charAtt = GHGlobal.classAttributeMap[this.gHGlobal.userInfo.startCharacterClassType];
        if(forceUpdate
            || nowClass != existingClass
            || charAtt.StageStaminaCount >=5 )
        {
            // Stopping by name first keeps only one countdown running. This works because the
            // coroutine was started by the same string.
            this.StopCoroutine("AnimateChangeNumberCo");
            this.StartCoroutine("AnimateChangeNumberCo");
        }
    }

    void iconSetting()
    {
        string iconName = this.gHGlobal.StaminaName();
        {
            // 스테미너 이미지에 정보를 갱신.
            for (int i = 0; i < 5; i++)
            {
                stamina[i].spriteName = iconName;
            }
        }
    }

    IEnumerator AnimateChangeNumberCo()
    {
        if (uILabel == null)
        {
            // 라벨이 없으니 텍스트 출력 처리를 할수가 없음.
            yield break;
        }
        Client.ClassAttribute classAttribute = GHGlobal.classAttributeMap[this.gHGlobal.userInfo.startCharacterClassType];
        existingClass = classAttribute.classType;
        // Twenty minutes stored as a DateTime. Taking away the elapsed ticks leaves the remaining
        // time, which is shown as mm:ss.
        DateTime needRestoreTime = new DateTime(1, 1, 1, 0, 20, 0);

        if (classAttribute.StageStaminaCount >5)
        {
            // 오버 되었을떄 처리.
            int overStaminaCount = 5 - classAttribute.StageStaminaCount;
            uILabel.text = string.Format("+ {0}", -overStaminaCount);
        }
        else if(classAttribute.StageStaminaCount == 5)
        {
            uILabel.text = "MAX";
        }
        else
        {
            // 정상적인 스테미너 회복 처리.
            var interval = (GHGlobal.GetCurrentRealDateTime() - classAttribute.LastRefreshStaminaTime);
            var offsetSecond = 0d;
            // A negative interval means the clock reads earlier than the last refresh. Its size,
            // taken once here, is added to every countdown shown.
            if (interval < TimeSpan.Zero)
            {
                // 기기 시간이 과거로 돌려 놨을시에 예외 처리 필요.
                offsetSecond = Math.Abs(interval.TotalSeconds);
            }

            // Each pass waits until twenty minutes have passed, then stamps the time and adds one
            // stamina to the shared attribute. It lights that icon too: from a count of 3, indexes
            // 3 and 4 turn white, and then the label reads MAX.
            while (5 > classAttribute.StageStaminaCount)
            {
                while (interval.TotalMinutes < 20d)
                {
                    var numberA = new DateTime(needRestoreTime.Ticks - interval.Ticks);
                    var remainTime = numberA.AddSeconds(offsetSecond);
                    uILabel.text = string.Format("{0:mm}:{0:ss}", remainTime);
                    yield return new WaitForSeconds(1f);
                    interval = (GHGlobal.GetCurrentRealDateTime() - classAttribute.LastRefreshStaminaTime);
                }
                classAttribute.LastRefreshStaminaTime = GHGlobal.GetCurrentRealDateTime();
                classAttribute.StageStaminaCount++;
                interval = (GHGlobal.GetCurrentRealDateTime() - classAttribute.LastRefreshStaminaTime);
                stamina[classAttribute.StageStaminaCount - 1].color = Color.white;
            }
            uILabel.text = "MAX";        
        }
    }
#endregion

    void OnEnable()
    {
        // Unity's bool conversion checks that the stage object exists. Enabling before the stage
        // starts does nothing.
        if (StagePropertie.instance == true && StagePropertie.instance.StageStart == false)
        {
            return;
        }
        this.currentValue = 0;
        // Stops any running countdown before refreshing.
        this.StopAllCoroutines();
        RefreshUI(false);
    }

    private void OnClick()
    {
        if(false == GHGlobal.instance.useMoneyShop)
        {
            MenuBtnUI.ShowMaintainance();
            return;
        }
        // Clicks do nothing while the tutorial is before step 5800.
        if(TutorialProcess.instance != null && TutorialProcess.instance.currentStep.Index < 5800)
        {
            return;
        }

        if (callWindowType == CallWindowType.StageInfo)
        {
            // Gives the window isEnoughGemCB so the stage info screen can check money again.
            CashBuyWindow.Show(REWARD_TYPE.eREWARD_STAMINA, isEnoughGemCB);
        }
        else
        {
            CashBuyWindow.Show(REWARD_TYPE.eREWARD_STAMINA);
        }
    }

    void isEnoughGemCB()
    {
        // Without a stage info screen, there is nothing to update.
        if (StageInfoUI.instance == null)
        {
            return;
        }
        StageInfoUI.instance.CheckEnoughMoney();
    }
}
