/*
 * Shows a detail panel for one guardian: Init caches UI references once and resets state, then
 * SelectGuardianIcon fills the labels from global attribute tables. As a coroutine,
 * SelectGuardianIcon then loads a model and a shadow from asset bundles and mounts them under a
 * spawn point where the model can be spun. Every spawned model and shadow is kept in a list, so
 * ResourcesClear can destroy them together. While enabled, the panel registers MessageBack on a
 * shared close stack keyed by its instance ID; MessageBack reactivates the guardian book, waits a
 * frame, clears resources and hides this panel. Init must run before SelectGuardianIcon, since the
 * label fields stay null until SettingPrefabs fills them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewGuardianBookDetailInfo : GHSingleton<NewGuardianBookDetailInfo, NewGuardianBookDetailInfoAttribute>
{
    public NewGuardianBookDetailInfo()
    {
    }

    private void OnEnable()
    {
        // Registers this panel on the global close stack under its instance ID, so a close request
        // through the stack calls MessageBack; OnDisable removes the same key.
        GHGlobal.UICloser uICloser = new GHGlobal.UICloser(base.gameObject.GetInstanceID());
        uICloser.closeFn = new GHGlobal.ReturnVoidFn(this.MessageBack);
        uICloser.tr = base.transform;
        GHGlobal.PushUiCloserStack(uICloser);
    }

    private void OnDisable()
    {
        // Removes the entry by the same instance ID used in OnEnable, so a hidden panel can no
        // longer be closed through the stack.
        GHGlobal.RemoveUiCloseStack(base.gameObject.GetInstanceID());
    }

    public void Init()
    {
        // Child lookups run only on the first Init; the cached references are reused after that.
        if (!this.IsSettingPrefabs)
        {
            this.SettingPrefabs();
            this.IsSettingPrefabs = true;
        }
        // Destroys only the most recent model; older ones stay in previewGuardianQueue until
        // ResourcesClear.
        if (this.previewGuardian)
        {
            UnityEngine.Object.Destroy(this.previewGuardian);
        }
        // A max grade of zero hides all seven star sprites and moves the row to x = -12 + 15 * 7 =
        // 93.
        this.SetStarGrade(0, 0);
        // SelectGuardianIcon only ever sets this flag to true, so this reset is what lets a normal
        // guardian show its stats after a material was viewed.
        this.IsMeterial = false;
    }

    public void MessageBack()
    {
        // While the guardian book is already active, a close request is ignored.
        if (GHSingleton<NewGuardianBook, NewGuardianBookAttribute>.instance.gameObject.activeSelf)
        {
            return;
        }
        // Removed here as well as in OnDisable, so the stack cannot call MessageBack again during
        // the one-frame wait below.
        GHGlobal.RemoveUiCloseStack(base.gameObject.GetInstanceID());
        base.StartCoroutine(this.CloseDeley());
    }

    private IEnumerator CloseDeley()
    {
        GHSingleton<NewGuardianBook, NewGuardianBookAttribute>.instance.gameObject.SetActive(true);
        // Waits one frame after showing the book before destroying the models and hiding this
        // panel.
        yield return null;
        this.ResourcesClear();
        base.gameObject.SetActive(false);
        yield break;
    }

    private void SettingPrefabs()
    {
        this.spawnPosition = base.transform.FindChild("MeshSpawnPos");
        this.m_Attack = base.transform.FindChild("UI/DetailUI/StatLabels/Attack").GetComponent<UILabel>();
        this.m_Defence = base.transform.FindChild("UI/DetailUI/StatLabels/Defence").GetComponent<UILabel>();
        this.m_HP = base.transform.FindChild("UI/DetailUI/StatLabels/HP").GetComponent<UILabel>();
        this.m_Attribute = base.transform.FindChild("UI/DetailUI/StatLabels/Attribute").GetComponent<UILabel>();
        this.m_Type = base.transform.FindChild("UI/DetailUI/StatLabels/Type").GetComponent<UILabel>();
        this.m_Skill = base.transform.FindChild("UI/DetailUI/SkillLabels/Skill").GetComponent<UILabel>();
        this.m_StarGradeUI = base.transform.FindChild("UI/StarGradeUI").gameObject;
        // Fills the seven slots from children StarGrade_1 to StarGrade_7; slot i takes child i +
        // 1.
        for (int i = 0; i < this.m_StarGrades.Length; i++)
        {
            this.m_StarGrades[i] = base.transform.FindChild(string.Format("UI/StarGradeUI/StarGrade_{0}", i + 1)).GetComponent<UISprite>();
        }
        this.m_Name = base.transform.FindChild("UI/NameTitleUI/Name").GetComponent<UILabel>();
        this.m_Level = base.transform.FindChild("UI/DetailUI/StatLabels/Level").GetComponent<UILabel>();
        this.m_MaxLevel = base.transform.FindChild("UI/DetailUI/StatLabels/MaxLevel").GetComponent<UILabel>();
        this.m_AttackValue = base.transform.FindChild("UI/DetailUI/StatLabels/AttackValue").GetComponent<UILabel>();
        this.m_DefenceValue = base.transform.FindChild("UI/DetailUI/StatLabels/DefenceValue").GetComponent<UILabel>();
        this.m_HPValue = base.transform.FindChild("UI/DetailUI/StatLabels/HPValue").GetComponent<UILabel>();
        this.m_AttributeValue = base.transform.FindChild("UI/DetailUI/StatLabels/AttributeValue").GetComponent<UILabel>();
        this.m_TypeValue = base.transform.FindChild("UI/DetailUI/StatLabels/TypeValue").GetComponent<UILabel>();
        this.m_SkillName = base.transform.FindChild("UI/DetailUI/SkillLabels/SkillName").GetComponent<UILabel>();
        this.m_SkillExplanation = base.transform.FindChild("UI/DetailUI/SkillLabels/SkillExplanation").GetComponent<UILabel>();
        this.m_Story = base.transform.FindChild("UI/DetailUI/StoryLabels/Stroy").GetComponent<UILabel>();
        this._AwakeInfo = base.transform.FindChild("UI/AwakeInfoButton").gameObject;
    }

    /// <summary>
    /// Coroutine: fills every label at once, then yields until the model bundle and the shared
    /// Shadow bundle are ready before instantiating either. It must be run with StartCoroutine,
    /// since calling an iterator method alone executes none of its body.
    /// </summary>
    public IEnumerator SelectGuardianIcon(int guardianID)
    {
        this._SelectGuardianCid = guardianID;
        GlobalData.GuardianAttribute curGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardianID);
        // Level stats are taken at the guardian's MaxLV, so the shown attack and HP are max-level
        // values.
        GlobalData.GuardianLevelAttribute curGuardianLevelAttribute = GlobalData.instance.guardianLevelAttributesMap[curGuardianAttribute.MaxLV];
        int curMonsterID = curGuardianAttribute.GuardianBaseID;
        // Viewing the detail drops this monster's ID from newMonsterAlarm.
        GHGlobal.instance.newMonsterAlarm.Remove(curMonsterID);
        GlobalData.MonsterAttribute curMonsterAttribute = GlobalData.instance.monsterAttributeMap[curMonsterID];
        // Enchant and Evolution monsters are treated as materials; most labels below then show
        // placeholders instead of stats.
        if (curMonsterAttribute.MonsterKind == MonsterType.Enchant || curMonsterAttribute.MonsterKind == MonsterType.Evolution)
        {
            this.IsMeterial = true;
        }
        if (curGuardianAttribute.MaxAwakeCount > 0)
        {
            this._AwakeInfo.SetActive(true);
        }
        else
        {
            this._AwakeInfo.SetActive(false);
        }
        // Heading labels are set from localization keys on every call.
        this.m_Attack.text = GetLoc.Get("공격력");
        this.m_Defence.text = GetLoc.Get("방어력");
        this.m_HP.text = GetLoc.Get("체력");
        this.m_Attribute.text = GetLoc.Get("_Attribute");
        this.m_Type.text = GetLoc.Get("타입");
        this.m_Skill.text = GetLoc.Get("스킬");
        float attackDemage = MonsterFSM.SetAttackDamege(curMonsterAttribute, curGuardianLevelAttribute, 1);
        float attackFactor = 1f;
        float maxHp = MonsterFSM.SetHelperGuardianMaxHp(curMonsterAttribute, curGuardianLevelAttribute, 1);
        float hpFactor = 1f;
        // An enchant parameter scales one stat: type 0 multiplies attack and type 1 multiplies HP;
        // any other type, or no entry, leaves both factors at 1.
        Data.GuardianParameter enchantParameter = GHGlobal.GuardianParameterList.Find((Data.GuardianParameter x) => x.m_GuardianID == curGuardianAttribute.ID);
        if (enchantParameter != null)
        {
            if (enchantParameter.m_Type == 0)
            {
                attackFactor = enchantParameter.m_Value;
            }
            else if (enchantParameter.m_Type == 1)
            {
                hpFactor = enchantParameter.m_Value;
            }
        }
        Dictionary<int, GlobalData.GuardianSkillAttribute> gskm = GlobalData.instance.guardianActiveSkillAttributeMap;
        // An ActiveID missing from the skill map yields an empty name and explanation rather than
        // a lookup exception.
        string tempSkillName = (!gskm.ContainsKey(curGuardianAttribute.ActiveID)) ? string.Empty : gskm[curGuardianAttribute.ActiveID].SkillName;
        string temSkillInfo = (!gskm.ContainsKey(curGuardianAttribute.ActiveID)) ? string.Empty : gskm[curGuardianAttribute.ActiveID].Explain;
        // Line breaks are flattened to spaces before the text is used as a localization key.
        temSkillInfo = temSkillInfo.Replace("\n", " ");
        this.m_Name.text = GetLoc.Get(curMonsterAttribute.Name);
        this.SetStarGrade(curGuardianAttribute.StarGrade, curGuardianAttribute.MaxGrade);
        this.m_Level.text = ((!this.IsMeterial) ? string.Format("Lv {0}", curGuardianAttribute.MaxLV) : "MAX");
        this.m_MaxLevel.text = ((!this.IsMeterial) ? string.Format("(MaxLv{0})", curGuardianAttribute.MaxLV) : "(Max)");
        // Example: attack 1234.7 with factor 1.5 gives 1852.05, which the cast truncates to 1852
        // and n0 formats with group separators.
        this.m_AttackValue.text = ((!this.IsMeterial) ? string.Format("{0:n0}", (int)(attackDemage * attackFactor)) : "???");
        this.m_DefenceValue.text = ((!this.IsMeterial) ? string.Format("{0:n0}", curMonsterAttribute.Defense) : "???");
        this.m_HPValue.text = ((!this.IsMeterial) ? string.Format("{0:n0}", (int)(maxHp * hpFactor)) : "???");
        this.m_AttributeValue.text = ((!this.IsMeterial) ? TG.GetLabelString(StringConverter.ConvertRuneAttribute(curGuardianAttribute.AttributeType, false, true)) : "???");
        this.m_TypeValue.text = ((!this.IsMeterial) ? StringConverter.MosnterTypeToString(curMonsterAttribute.MonsterKind) : GetLoc.Get("진화재료"));
        this.m_SkillName.text = ((!this.IsMeterial) ? GetLoc.Get(tempSkillName) : string.Empty);
        // Unlike the other value labels, the skill explanation is shown for materials too.
        this.m_SkillExplanation.text = GetLoc.Get(temSkillInfo);
        this.m_Story.text = string.Format("{0}", GetLoc.Get(curMonsterAttribute.Info));
        float ShadowScale = 0f;
        string modifyGuardianName = this.CorrentGuardianPrefabName(curMonsterAttribute.GuardianName);
        // Both bundles must be ready before LoadResource and InstantiateObject below can use them.
        yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(modifyGuardianName));
        yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("Shadow"));
        this.previewGuardian = (GameObject)MonsterList.LoadResource(modifyGuardianName, Vector3.zero);
        // Tracked so ResourcesClear still destroys this model after previewGuardian points to a
        // newer one.
        this.previewGuardianQueue.Add(this.previewGuardian);
        SkinnedMeshRenderer curPreviewGuardianSkined = this.previewGuardian.GetComponentInChildren<SkinnedMeshRenderer>();
        GHGlobal.LoadBigTexture(curPreviewGuardianSkined);
        // Fills ShadowScale from the model's MonsterFSM before that component is stripped.
        this.SpawnGuardianMesh(ref ShadowScale);
        GameObject shadow = BundleManager.InstantiateObject("Shadow") as GameObject;
        shadow.layer = LayerMask.NameToLayer("TransparentFX");
        shadow.transform.parent = this.spawnPosition;
        shadow.transform.localPosition = new Vector3(0f, 0f, 300f);
        shadow.transform.transform.rotation = Quaternion.Euler(10f, 0f, 0f);
        // The shadow is flattened on y and sized from the model; a shadowScale of 2 gives 114 on x
        // and z.
        shadow.transform.localScale = new Vector3(ShadowScale * 57f, 0f, ShadowScale * 57f);
        this.ShadowQueue.Add(shadow);
        yield break;
    }

    private void SetStarGrade(int starGrade, int _maxGrade)
    {
        // Shifts the star row 15 units per slot below seven; maxGrade 5 gives -12 + 15 * 2 = 18,
        // and maxGrade 7 gives -12.
        float posX = -12f + (float)(15 * (7 - _maxGrade));
        this.m_StarGradeUI.transform.localPosition = new Vector3(posX, this.m_StarGradeUI.transform.localPosition.y, this.m_StarGradeUI.transform.localPosition.z);
        for (int i = 0; i < _maxGrade; i++)
        {
            // Example: starGrade 3 with maxGrade 5 lights slots 0 to 2, shows slots 3 and 4 unlit,
            // and hides slots 5 and 6 in the next loop.
            this.m_StarGrades[i].spriteName = ((i < starGrade) ? "iconStarL" : "iconStarLOff");
            this.m_StarGrades[i].gameObject.SetActive(true);
        }
        for (int i = _maxGrade; i < this.m_StarGrades.Length; i++)
        {
            this.m_StarGrades[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Finds a bundle for the guardian name by trying it as given, then with its last character
    /// replaced by P, then by G; for Wolf1 the tries are Wolf1, WolfP and WolfG. If none exists,
    /// the original name is returned unchanged.
    /// </summary>
    private string CorrentGuardianPrefabName(string _guardianName)
    {
        string tempPath = _guardianName;
        if (BundleManager.instance.IsAssetBundle(tempPath))
        {
            return tempPath;
        }
        tempPath = tempPath.Remove(tempPath.Length - 1);
        tempPath += "P";
        if (BundleManager.instance.IsAssetBundle(tempPath))
        {
            return tempPath;
        }
        // Removes the P added above, so the G replaces the same original last character.
        tempPath = tempPath.Remove(tempPath.Length - 1);
        tempPath += "G";
        if (BundleManager.instance.IsAssetBundle(tempPath))
        {
            return tempPath;
        }
        return _guardianName;
    }

    /// <summary>
    /// Destroys every model and shadow spawned since the last clear; the null checks skip entries
    /// already destroyed elsewhere, such as the model Init destroys.
    /// </summary>
    public void ResourcesClear()
    {
        foreach (GameObject mesh in this.previewGuardianQueue)
        {
            if (mesh != null)
            {
                UnityEngine.Object.Destroy(mesh);
            }
        }
        this.previewGuardianQueue.Clear();
        foreach (GameObject shadow in this.ShadowQueue)
        {
            if (shadow != null)
            {
                UnityEngine.Object.Destroy(shadow);
            }
        }
        this.ShadowQueue.Clear();
    }

    private void SpawnGuardianMesh(ref float ShadowScale)
    {
        // Reads the shadow scale first, because the component is scheduled for destruction on the
        // next line.
        ShadowScale = this.previewGuardian.GetComponent<MonsterFSM>().shadowScale;
        // Strips gameplay components so the model only displays; Object.Destroy is deferred to the
        // end of the frame, which is why MonsterFSM can still be read below for viewScale and
        // viewAngle.
        UnityEngine.Object.Destroy(this.previewGuardian.GetComponent<MonsterFSM>());
        UnityEngine.Object.Destroy(this.previewGuardian.GetComponent<AudioSource>());
        UnityEngine.Object.Destroy(this.previewGuardian.GetComponent<NavMeshAgent>());
        UnityEngine.Object.Destroy(this.previewGuardian.GetComponent<Rigidbody>());
        MonsterFSM newGuardianFSM = this.previewGuardian.GetComponent<MonsterFSM>();
        Vector3 savedScale = this.previewGuardian.transform.localScale;
        this.previewGuardian.transform.parent = this.spawnPosition;
        // The spinner rotates the animated child when one exists; otherwise its target is left
        // unset.
        SpinWithMouse spinner = this.previewGuardian.AddComponent<SpinWithMouse>();
        Animation spinnerTarget = this.previewGuardian.GetComponentInChildren<Animation>();
        if (spinnerTarget != null)
        {
            spinner.target = spinnerTarget.transform;
        }
        float scaleBasis = 60f;
        // Multiplies the original local scale by 60 and the model's viewScale, then turns the
        // model 180 degrees plus viewAngle around y.
        this.previewGuardian.transform.localScale = savedScale * scaleBasis * newGuardianFSM.viewScale;
        this.previewGuardian.transform.localPosition = Vector3.zero;
        this.previewGuardian.transform.localRotation = Quaternion.Euler(0f, 180f + newGuardianFSM.viewAngle, 0f);
        // Puts the whole model hierarchy on this panel's layer.
        NGUITools.SetLayer(this.previewGuardian, base.gameObject.layer);
        Animation curAnim = this.previewGuardian.GetComponentInChildren<Animation>();
        if (curAnim == null)
        {
            return;
        }
        // Plays the defense idle clip if the model has one, else the plain idle clip; a model
        // without an Animation skips both.
        if (curAnim.GetComponent<Animation>().GetClip(AniKind.monster_defenseIdle) != null)
        {
            curAnim.Play(AniKind.monster_defenseIdle);
        }
        else
        {
            curAnim.Play(AniKind.idle);
        }
    }

    public void MessageAwakeInfo()
    {
        // Opens the awake info panel for the guardian ID stored by the last SelectGuardianIcon
        // call.
        GHSingleton<AwakeInfoUI, AwakeInfoUIAttribute>.instance.UIOpen(this._SelectGuardianCid);
    }

    private UILabel m_Attack;

    private UILabel m_Defence;

    private UILabel m_HP;

    private UILabel m_Attribute;

    private UILabel m_Type;

    private UILabel m_Skill;

    /// <summary>
    /// Seven slots, one per StarGrade child; SetStarGrade indexes into these.
    /// </summary>
    private UISprite[] m_StarGrades = new UISprite[7];

    private GameObject m_StarGradeUI;

    private UILabel m_Name;

    private UILabel m_Level;

    private UILabel m_MaxLevel;

    private UILabel m_AttackValue;

    private UILabel m_DefenceValue;

    private UILabel m_HPValue;

    private UILabel m_AttributeValue;

    private UILabel m_TypeValue;

    private UILabel m_SkillName;

    private UILabel m_SkillExplanation;

    private UILabel m_Story;

    private GameObject _AwakeInfo;

    private Transform spawnPosition;

    /// <summary>
    /// The most recently spawned model; Init destroys it, while older models leave only through
    /// ResourcesClear.
    /// </summary>
    private GameObject previewGuardian;

    /// <summary>
    /// True while the shown guardian is an Enchant or Evolution material.
    /// </summary>
    private bool IsMeterial;

    /// <summary>
    /// Guardian ID from the last SelectGuardianIcon call, passed on by MessageAwakeInfo.
    /// </summary>
    private int _SelectGuardianCid;

    private bool IsSettingPrefabs;

    /// <summary>
    /// Every spawned model, kept until ResourcesClear; ShadowQueue does the same for shadows.
    /// </summary>
    private List<GameObject> previewGuardianQueue = new List<GameObject>();

    private List<GameObject> ShadowQueue = new List<GameObject>();
}
