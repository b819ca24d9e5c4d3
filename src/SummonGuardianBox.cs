/*
 * A list entry that shows one guardian's soul stone count against the count needed to summon it,
 * and passes clicks to GuardianSummonUI. Init stores the item data and caps all-round stones at
 * the item's UseAllRoundStoneMaxCount. Drawing happens in SoulStoneInfoSetting, which runs at most
 * once per Init and is triggered when the box becomes visible. Leaving view hides the UI child,
 * and calling Init on a box already drawn and shown redraws it at once.
 */
using UnityEngine;

public class SummonGuardianBox : MonoBehaviour
{
    GameObject m_UI;
    UISprite m_BG;
    UITexture m_GuardianSoulStone;
    UILabel m_lblName;
    UILabel m_lblStoneCnt;

    bool m_isScroll = false;

    [HideInInspector]
    public GlobalData.NormalItemAttribute m_ItemInfo;
    [HideInInspector]
    public int m_nCnt;
    [HideInInspector]
    public long m_ItemEID;

    bool IsSettingPrefab = false;
    bool IsSetting = false;

    public int m_nAllRoundStoneCnt
    {
        get;
        private set;
    }

    private void SettingPrefab()
    {
        if (!IsSettingPrefab)
        {
            m_UI = transform.FindChild("UI").gameObject;
            m_BG = transform.FindChild("UI/BG").GetComponent<UISprite>();
            // A new UITexture is added here instead of fetched, so this setup must run only once
            // per box; IsSettingPrefab guards that.
            m_GuardianSoulStone = transform.FindChild("UI/GuardianSoulIcon").gameObject.AddComponent<UITexture>();
            m_lblName = transform.FindChild("UI/lblName").GetComponent<UILabel>();
            m_lblStoneCnt = transform.FindChild("UI/HaveStoneInfo/lblStoneCnt").GetComponent<UILabel>();

            IsSettingPrefab = true;
        }

    }

    public void Init(long ItemCid, GlobalData.NormalItemAttribute ItemAttribute, int nCnt,int nAllRoundStoneCnt ,bool IsScroll)
    {
        StagePropertie.RegisteUnload(this);
        SettingPrefab();

        // Hides the parts and clears IsSetting so the next draw uses the new data, while
        // wasSetting records whether the box had been drawn before.
        BoxObejctSetActive(false);
        bool wasSetting = IsSetting;
        IsSetting = false;

        m_ItemEID = ItemCid;
        m_ItemInfo = ItemAttribute;
        m_nCnt = nCnt;
        m_nAllRoundStoneCnt = nAllRoundStoneCnt;
        m_isScroll = IsScroll;

        // Example: 7 all-round stones with a cap of 5 keeps 5.
        if(ItemAttribute.UseAllRoundStoneMaxCount < nAllRoundStoneCnt )
        {
            m_nAllRoundStoneCnt = ItemAttribute.UseAllRoundStoneMaxCount;
        }

        if (wasSetting && m_UI.activeSelf)
            SoulStoneInfoSetting();
    }

    private void SoulStoneInfoSetting()
    {
        if (IsSetting)
            return;

        IsSetting = true;

        bool isSpawmCheck = false;


        BoxObejctSetActive(true);


        // The box counts as summonable when own stones plus capped all-round stones reach
        // SoulNeedCnt. That decides both the background sprite and whether the icon loads in color
        // or gray.
        if (m_nCnt + m_nAllRoundStoneCnt >= m_ItemInfo.SoulNeedCnt)
        {
            m_BG.spriteName = "boxB";
            isSpawmCheck = true;
        }
        else
        {
            m_BG.spriteName = "boxAA";
        }

        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_GuardianSoulStone, m_ItemInfo.IconIndex, isSpawmCheck ? StagePropertie.AlphaTest : StagePropertie.GrayWithAlpha));
        m_lblName.text = GetLoc.Get(m_ItemInfo.Name);

        // idx is the shortfall filled by all-round stones. Example: need 10, own 7, all-round 5
        // shows "7[CEF279]+3[-] / 10", where the bracket codes tint the +3. When own stones alone
        // meet the need, only own / need is shown.
        int idx = m_ItemInfo.SoulNeedCnt - m_nCnt;
        if (isSpawmCheck && idx > 0)
        {
            m_lblStoneCnt.text = string.Format("{0}[CEF279]+{1}[-] / {2}", m_nCnt, idx, m_ItemInfo.SoulNeedCnt);
        }
        else
        {
            m_lblStoneCnt.text = string.Format("{0} / {1}", m_nCnt, m_ItemInfo.SoulNeedCnt);
        }
        // Drag scrolling follows the IsScroll flag passed to Init.
        var dragcamera = GetComponent<UIDragCamera>();
        dragcamera.enabled = m_isScroll;
    }

    void BoxObejctSetActive(bool b)
    {
        m_BG.gameObject.SetActive(b);
        m_GuardianSoulStone.gameObject.SetActive(b);
        m_lblName.gameObject.SetActive(b);
        m_lblStoneCnt.gameObject.SetActive(b);
    }

    void OnClick()
    {
        GHSingleton<GuardianSummonUI, GuardianSummonUIAttribute>.instance.SelectItemBox(this);
    }

    void OnBecameInvisible()
    {
        m_UI.SetActive(false);
    }

    void OnBecameVisible()
    {
        m_UI.SetActive(true);
        SoulStoneInfoSetting();
    }

}
