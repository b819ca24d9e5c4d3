/*
 * Shows a confirmation popup for summoning a guardian with soul stones. Init fills the icon, star
 * row, soul stone and gold costs and a shortfall line from a SummonGuardianBox. The two buttons
 * either close the popup or hand off to GuardianSummonUI. Init must run before MessageSummon,
 * because MessageSummon recomputes the shortfall from the box that Init stored. While enabled, the
 * window sits on the global closer stack under its instance ID, so a global close calls
 * MessageCancel.
 */
using UnityEngine;

public class SummonWindow : GHSingleton<SummonWindow, SummonWindowAttribute>
{
    /// <summary>
    /// Holds seven star sprites, filled by SettingPrefabs from GuardianStar_0 to GuardianStar_6;
    /// SetStarGradeViewMax also loops over exactly seven.
    /// </summary>
    private UISprite[] m_StarGroup = new UISprite[7];

    private UITexture m_GuardianIcon;

    private UILabel m_lblGuardianName;
    private UILabel m_lblUseAllRoundStone;

    private UILabel m_lblNeedSoulStoneCnt;
    private UILabel m_lblNeedGoldCnt;

    private SummonGuardianBox m_ItemInfo;

    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);

        GHGlobal.UICloser _closeData = new GHGlobal.UICloser(gameObject.GetInstanceID());
        _closeData.closeFn = MessageCancel;
        _closeData.tr = transform;
        GHGlobal.PushUiCloserStack(_closeData);
    }
    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    private bool IsSettingPrefab;
    private void SettingPrefabs()
    {
        if (!IsSettingPrefab)
        {
            m_GuardianIcon = transform.FindChild("GuardianInfo/GuardianIcon").GetComponent<UITexture>();
            m_lblGuardianName = transform.FindChild("GuardianInfo/lblGuardianName").GetComponent<UILabel>();
            m_lblUseAllRoundStone = transform.FindChild("GuardianInfo/lblUseAllRoundStone").GetComponent<UILabel>();
            m_lblNeedSoulStoneCnt = transform.FindChild("GuardianInfo/SummonPayInfo/SoulStone/lblNeedSoulStone").GetComponent<UILabel>();
            m_lblNeedGoldCnt = transform.FindChild("GuardianInfo/SummonPayInfo/Gold/lblNeedGold").GetComponent<UILabel>();

            for (int i = 0; i < 7; i++)
            {
                m_StarGroup[i] = transform.FindChild("GuardianInfo/StarGroup/GuardianStar_" + i).GetComponent<UISprite>();
            }

            IsSettingPrefab = true;
        }
    }

    public void Init(SummonGuardianBox _ItemInfo)
    {
        StagePropertie.RegisteUnload(this, false);
        SettingPrefabs();

        m_ItemInfo = _ItemInfo;

        GlobalData.GuardianAttribute _attribute = GlobalData.GetGuardianAttributeByGuardianID(_ItemInfo.m_ItemInfo.SoulGetGuardianID);
        GlobalData.MonsterAttribute _attribute2 = GlobalData.GetMonsterAttributeByGuardianID(_ItemInfo.m_ItemInfo.SoulGetGuardianID);

        int _MaxGrade = _attribute.MaxGrade;

        int _StarGrad = _attribute.StarGrade;

        // The icon loads in a coroutine on BundleManager, so the texture may appear after Init
        // returns.
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_GuardianIcon, _attribute2.IconIndex, StagePropertie.AlphaTest, false));

        SetStarGradeViewMax(_StarGrad, _MaxGrade);

        m_lblNeedSoulStoneCnt.text = _ItemInfo.m_ItemInfo.SoulNeedCnt.ToString();
        // The gold cost is the entry at StarGrade minus one in the SoulStone NeedGold code list,
        // so star grade 3 reads the third entry. It is parsed as an int and shown with thousands
        // separators, so 12000 shows as 12,000.
        m_lblNeedGoldCnt.text = string.Format("{0:N0}", int.Parse(CodeMGR.GetCode("SoulStone", "NeedGold")[_StarGrad - 1]));

        // This is the shortfall of soul stones. With SoulNeedCnt 30 and m_nCnt 25 it is 5, so the
        // extra line shows 5 and the name sits at y -25. At zero or below, the line is blanked and
        // the name drops to y -35.
        int _enableUpCnt = m_ItemInfo.m_ItemInfo.SoulNeedCnt - m_ItemInfo.m_nCnt;
        if (_enableUpCnt > 0)
        {
            m_lblGuardianName.transform.localPosition = new Vector3(0, -25, m_lblGuardianName.transform.localPosition.z);
            m_lblUseAllRoundStone.text = string.Format(GetLoc.Get("_만능영혼석_사용_내용"), _enableUpCnt);
        }
        else
        {
            m_lblGuardianName.transform.localPosition = new Vector3(0, -35, m_lblGuardianName.transform.localPosition.z);
            m_lblUseAllRoundStone.text = string.Empty;
        }

        m_lblGuardianName.text = string.Format(GetLoc.Get("_영혼석_가디언소환_문구_"), GetLoc.Get(_attribute2.Name));
    }

    private void SetStarGradeViewMax(int _currentGrade, int _maxGrade)
    {
        // Stars are spaced 10 units apart and centered: with _maxGrade 5, baseXPos is -20 and the
        // stars land at -20, -10, 0, 10 and 20. Stars at index _maxGrade or above are hidden, and
        // the first _currentGrade visible stars use the lit sprite.
        float baseXPos = 0f;
        float margin = 5f;

        if (_maxGrade > 1)
            baseXPos = (_maxGrade - 1) * (-margin);

        for (int i = 0; i < 7; i++)
        {
            if(i>=_maxGrade)
            {
                m_StarGroup[i].gameObject.SetActive(false);
                continue;
            }

            // Position is reset to zero first, so the x set below is absolute and repeated calls
            // do not pile up offsets.
            m_StarGroup[i].transform.localPosition = Vector3.zero;
            m_StarGroup[i].spriteName = i >= _currentGrade ? "iconStarLOff" : "iconStarL";

            m_StarGroup[i].transform.localPosition = new Vector3(m_StarGroup[i].transform.localPosition.x + baseXPos + (i * (margin * 2f)), m_StarGroup[i].transform.localPosition.y, m_StarGroup[i].transform.localPosition.z);
            m_StarGroup[i].gameObject.SetActive(true);
        }
    }

    public void MessageCancel()
    {
        gameObject.SetActive(false);
    }

    public void MessageSummon()
    {
        // This is the same shortfall as in Init; SummonStart receives true when the owned count is
        // below the requirement.
        int _enableUpCnt = m_ItemInfo.m_ItemInfo.SoulNeedCnt - m_ItemInfo.m_nCnt;
        if (_enableUpCnt > 0)
        {
            GuardianSummonUI.instance.SummonStart(true);
        }
        else
        {
            GuardianSummonUI.instance.SummonStart(false);
        }

        gameObject.SetActive(false);
    }
}
