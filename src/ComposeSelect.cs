/*
 * Drives a guardian-enhancement panel that shows a base guardian, its experience bar and four
 * material slots, along with the experience gain and gold cost of using the chosen materials.
 * Awake looks up child widgets by hierarchy path, builds one MaterialGuardian holder per slot and
 * then hides the panel. Init fills the base guardian's section and empties every slot.
 * RefreshComposeValueI recomputes the totals, and RefreshMeterialGuardianList redraws the slots;
 * both look guardians up by UID in GHGlobal's guardian map. A static instance field gives other
 * code access to the live panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Client;


/// <summary>
/// Expects children named BaseGuardianName, Exp/ExpBar, MaterialItem1 to MaterialItem4 and so on; a
/// missing child makes Awake throw on GetComponent.
/// </summary>
public class ComposeSelect : MonoBehaviour {
    /// <summary>
    /// Fixed at four slots, matching the four MaterialItem children found in Awake.
    /// </summary>
    private MaterialGuardian[] materialGuardians = new MaterialGuardian[4];
    /// <summary>
    /// Only the first panel to wake claims this; later copies leave it untouched.
    /// </summary>
    public static ComposeSelect instance = null;
    private GuardianInfo baseGuardianInfo;
    private GlobalData.GuardianAttribute guardianCollectRateAttribute;

    private TextMesh baseGuardianName;
    private TextMesh baseGuardianLevel;
    private UILabel baseGuardianSkillLevel;
    private UITexture baseGuardianIcon;
    private UILabel expValue;
    private UISprite expBar;

    private TextMesh enchantPrice;
    private TextMesh enchantResult;
    /// <summary>
    /// Local scale of the full bar, captured once so each fill ratio is applied to the same base
    /// rather than to an already shrunk bar.
    /// </summary>
    private Vector3 originalExpBarSize;
    private float expBarXSize;


    void Awake() {
        if (instance == null)
            instance = this;

        //프리팹 인스턴스화 땜시 레퍼런스를 다시참조
        baseGuardianName = transform.FindChild("BaseGuardianName").GetComponent<TextMesh>();
        baseGuardianLevel = transform.FindChild("BaseGuardianLevel").GetComponent<TextMesh>();
        baseGuardianIcon = transform.FindChild("BaseGuardianIcon").GetComponent<UITexture>();
        baseGuardianSkillLevel = transform.FindChild("BaseGuardianSkillLevel").GetComponent<UILabel>();
        expValue = transform.FindChild("Exp/ExpValue").GetComponent<UILabel>();
        expBar = transform.FindChild("Exp/ExpBar").GetComponent<UISprite>();
        enchantPrice = transform.FindChild("EnchantPrice").GetComponent<TextMesh>();
        enchantResult = transform.FindChild("EnchantResult").GetComponent<TextMesh>();


        // References are cached before the panel is hidden so that later calls work while it is
        // inactive.
        gameObject.SetActive(false);

        //경험치바의 트랜스폼 사이즈를 초기화할때 곱해줌으로써 바 게이지를 변경
        originalExpBarSize = expBar.transform.localScale;

        // Slot index i maps to the child MaterialItem{i+1}, so slot 0 uses MaterialItem1.
        for (int i = 0; i < 4; i++) {
            TextMesh _GuardianName = transform.FindChild(string.Format("MaterialItem{0}/Contents/GuardianName", i + 1)).GetComponent<TextMesh>();
            TextMesh _GuardianLevel = transform.FindChild(string.Format("MaterialItem{0}/Contents/GuardianLevel", i + 1)).GetComponent<TextMesh>();
            TextMesh _ItemPrice = transform.FindChild(string.Format("MaterialItem{0}/Contents/ItemPrice", i + 1)).GetComponent<TextMesh>();
            TextMesh _MaterialExp = transform.FindChild(string.Format("MaterialItem{0}/Contents/MaterialExp", i + 1)).GetComponent<TextMesh>();
            UITexture _GuardianIcon = transform.FindChild(string.Format("MaterialItem{0}/GuardianIcon", i + 1)).GetComponent<UITexture>();
            GameObject _TextSelectMaterial = transform.FindChild(string.Format("MaterialItem{0}/TextSelectMaterial", i + 1)).gameObject;
            GameObject _Contents = transform.FindChild(string.Format("MaterialItem{0}/Contents", i + 1)).gameObject;

            materialGuardians[i] = new MaterialGuardian(_GuardianName, _GuardianIcon
                , _GuardianLevel, _ItemPrice, _MaterialExp, _TextSelectMaterial, _Contents);
        }
    }


    private void OnEnable() {
        GHGlobal.UIScaleTween(gameObject);
    }

    void OnDestroy() {
        if (instance)
            instance = null;

        // Frees the base icon texture loaded by Init.
        GHGlobal.Release(baseGuardianIcon);
    }

    /// <summary>
    /// Sets up the base section for a newly chosen guardian and clears any previous material
    /// selection from the slots.
    /// </summary>
    public void Init(GuardianInfo _selectGuardianInfo) {
        StagePropertie.RegisteUnload(this, false, null);

        baseGuardianInfo = _selectGuardianInfo;
        // Supplies MaxLV for the level label and the max-level check below.
        guardianCollectRateAttribute = GlobalData.GetGuardianAttributeByGuardianID(baseGuardianInfo.guardianID);

        //다국어 이름, 레벨 ,스킬레벨, 아이콘 리소스를 로딩하고 씌움
        baseGuardianName.text = GetLoc.Get(baseGuardianInfo.monsterAttribute.Name);
        baseGuardianLevel.text = string.Format("<color=#ffe400>Lv {0}</color><color=#ea0000>  (Max Lv {1})</color>"
            , baseGuardianInfo.lev, guardianCollectRateAttribute.MaxLV);

        // Stored skill level 1 shows nothing; for example skillLev 3 shows "+2".
        if (baseGuardianInfo.skillLev > 1) {
            baseGuardianSkillLevel.text = string.Format("+{0}"
                , baseGuardianInfo.skillLev - 1);
        } else {
            baseGuardianSkillLevel.text = string.Empty;
        }
        // The icon loads asynchronously on BundleManager's coroutine runner, so it can appear
        // after the rest of the panel.
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(baseGuardianIcon, baseGuardianInfo.monsterAttribute.IconIndex, StagePropertie.AlphaTest));

        // At max level the bar is drawn full instead of computing exp / NextExp.
        if (baseGuardianInfo.lev == guardianCollectRateAttribute.MaxLV) {
            expValue.text = string.Format("MAX");
            expBar.transform.localScale = originalExpBarSize;
        } else {
            expValue.text = string.Format("{0} / {1}", baseGuardianInfo.exp, baseGuardianInfo.NextExp);
            // Example: exp 30 of NextExp 120 gives 0.25, so the bar is a quarter of its full
            // width.
            expBarXSize = (int)baseGuardianInfo.exp / (float)baseGuardianInfo.NextExp;

            // A zero ratio is raised to 0.01 so the bar always shows a sliver; exp 0 gives width
            // 0.01 times the full width.
            if (expBarXSize < 0.01)
                expBarXSize = 0.01f;

            expBar.transform.localScale = new Vector3(expBarXSize * originalExpBarSize.x, originalExpBarSize.y);
        }

        // Totals start at zero until a refresh supplies the cost and gain for the chosen
        // materials.
        enchantPrice.text = "0";
        enchantResult.text = "<color=#ffde00>+ 0</color>";

        //재료 가디언들을 리셋함
        for (int i = 0; i < 4; i++) {
            materialGuardians[i].Reset();
        }


    }


    /// <summary>
    /// Sums the experience that all selected materials give the base guardian and the gold the
    /// enhancement costs, writes both totals, then asks MyGuardianList to run its gem check. An
    /// empty list yields 0 for both.
    /// </summary>
    public void RefreshComposeValueI(long baseGuardianUID, List<long> selectGuardianUIDs) {
        GuardianInfo baseGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(baseGuardianUID);
        GlobalData.GuardianAttribute baseCollectRateInfo = GlobalData.GetGuardianAttributeByGuardianID(baseGuardianInfo.guardianID);
        // 강화되는 경험치
        float addExp = 0f;

        //재료 가디언들의 정보를 불러옴
        for (int i = 0; i < selectGuardianUIDs.Count; i++) {
            GuardianInfo selectedGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(selectGuardianUIDs[i]);
            GlobalData.GuardianAttribute selectedCollectRateInfo = GlobalData.GetGuardianAttributeByGuardianID(selectedGuardianInfo.guardianID);
            // 가디언 경험치 (속성일치: 레벨 * 지급경험치 * 1.5 / 속성불일치 : 레벨 * 지급경험치)로 계산
            float guardianExp = (baseCollectRateInfo.AttributeType != selectedCollectRateInfo.AttributeType) ? 1f : 1.5f;
            // Each material is truncated to an int before it is added. Example: level 5, FoodExp
            // 20, matching attribute gives 5 * 20 * 1.5 = 150; a non-matching one gives 100.
            addExp += (int)((int)selectedGuardianInfo.lev * selectedGuardianInfo.monsterAttribute.FoodExp * guardianExp);
        }
        // 마력당 골드
        int exchangeMagic = ((int)baseGuardianInfo.lev + GlobalData.GetGuardianAttributeByGuardianID(baseGuardianInfo.guardianID).StarGrade) * selectGuardianUIDs.Count * baseGuardianInfo.monsterAttribute.UpgradeGold;

        // The n0 format prints no decimals and adds group separators, so 1300 shows as "1,300"
        // under cultures that use commas.
        enchantPrice.text = string.Format("{0:n0}", exchangeMagic);
        enchantResult.text = string.Format("<color=#ffde00>+ {0:n0}</color><color=#968872></color>", addExp);

        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.LimitGemCheck();
    }

    /// <summary>
    /// Fills slots in order from GuardianCompose's materialGuardianUIDs; slots past the end of that
    /// list go back to the empty placeholder.
    /// </summary>
    public void RefreshMeterialGuardianList(long baseGuardianUID, List<long> selectGuardianUIDs) {
        int setExp;
        GuardianInfo baseGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(baseGuardianUID);
        GlobalData.GuardianAttribute baseCollectRateInfo = GlobalData.GetGuardianAttributeByGuardianID(baseGuardianInfo.guardianID);

        // This is the per-material share of the total cost in RefreshComposeValueI, so every
        // filled slot shows the same price.
        int itemPrice = ((int)baseGuardianInfo.lev + GlobalData.GetGuardianAttributeByGuardianID(baseGuardianInfo.guardianID).StarGrade) * baseGuardianInfo.monsterAttribute.UpgradeGold;
        for (int i = 0; i < materialGuardians.Length; i++) {
            if (i < GHSingleton<GuardianCompose, GuardianComposeAttribute>.instance.materialGuardianUIDs.Count) {
                GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(GHSingleton<GuardianCompose, GuardianComposeAttribute>.instance.materialGuardianUIDs[i]);
                GlobalData.GuardianAttribute collectRateInfo = GlobalData.GetGuardianAttributeByGuardianID(guardianInfo.guardianID);
                GuardianInfo selectedGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(GHSingleton<GuardianCompose, GuardianComposeAttribute>.instance.materialGuardianUIDs[i]);
                float guardianExp = (baseCollectRateInfo.AttributeType != collectRateInfo.AttributeType) ? 1f : 1.5f;
                // Same per-material experience rule as RefreshComposeValueI, shown for this slot
                // alone.
                setExp = (int)(selectedGuardianInfo.lev * selectedGuardianInfo.monsterAttribute.FoodExp * guardianExp);
                materialGuardians[i].contents.SetActive(true);
                BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(materialGuardians[i].guardianIcon, guardianInfo.monsterAttribute.IconIndex, StagePropertie.AlphaTest));
                materialGuardians[i].guardianName.text = GetLoc.Get(guardianInfo.monsterAttribute.Name);
                materialGuardians[i].guardianLevel.text = string.Format("Lv {0}", guardianInfo.lev);
                materialGuardians[i].materialExp.text = string.Format("EXP <color=#ffde00>{0}</color>", setExp);
                materialGuardians[i].itemPrice.text = string.Format("{0:n0}", itemPrice);
                materialGuardians[i].textSelectMaterial.SetActive(false);
                // Records which guardian now occupies the slot.
                materialGuardians[i].guardianUID = guardianInfo.itemUID;
            } else {
                materialGuardians[i].Reset();
            }
        }
    }

    /// <summary>
    /// Holds the widgets of one material slot together with the UID of the guardian in it; a UID of
    /// 0 marks the slot as empty.
    /// </summary>
    class MaterialGuardian {
        public TextMesh guardianName;
        public TextMesh guardianLevel;
        public UITexture guardianIcon;
        public TextMesh itemPrice;
        public TextMesh materialExp;
        public GameObject textSelectMaterial;
        public GameObject contents;
        public long guardianUID;

        public MaterialGuardian(TextMesh _GuardianName, UITexture _GuardianIcon, TextMesh _GuardianLevel, TextMesh _ItemPrice, TextMesh _MaterialExp, GameObject _TextSelectMaterial, GameObject _Contents) {
            guardianName = _GuardianName;
            guardianLevel = _GuardianLevel;
            guardianIcon = _GuardianIcon;
            itemPrice = _ItemPrice;
            materialExp = _MaterialExp;
            textSelectMaterial = _TextSelectMaterial;
            contents = _Contents;
            guardianUID = 0;
        }
        /// <summary>
        /// Blanks every text, releases and hides the icon, and hides the select prompt.
        /// </summary>
        public void Clear() {
            GHGlobal.Release(guardianIcon);
            guardianIcon.enabled = false;
            guardianName.text = string.Empty;
            guardianLevel.text = string.Empty;
            itemPrice.text = string.Empty;
            materialExp.text = string.Empty;
            textSelectMaterial.SetActive(false);
            guardianUID = 0;
        }
        /// <summary>
        /// Returns the slot to its empty look: the select prompt and the "emptyGuardian"
        /// placeholder icon are shown, and the details group is hidden.
        /// </summary>
        public void Reset() {
            textSelectMaterial.SetActive(true);
            guardianIcon.enabled = true;
            guardianIcon.mainTexture = TG.GetIcon("emptyGuardian");
            contents.SetActive(false);
            guardianUID = 0;
        }
        public void Show(bool isShow) {
        }
    }
}
