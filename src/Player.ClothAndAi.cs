/*
 * Picks and loads a character's body prefab, tracks experience and level-ups, and runs the
 * coroutine state machine that moves and attacks for AI-controlled hunters. GetBodyObject chooses
 * a prefab name from a visited friend's gear, a network player's item list or the local class
 * equipment. PutOnCloth loads that prefab, rebinds animation clips, reattaches the weapon to the
 * right hand and adds an armor enchant effect. SetStageEarnedExp feeds IncreaseExp, which calls
 * LevelUp once for each threshold crossed. The AI states are assigned through
 * NetworkValueCheckFsm; most loop until stateChange is set, then hand control to MainFSM, or to
 * CanSkill, which picks a weighted random skill, a target and the next state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Client;
using Server;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public partial class Player : Attackable
{
    /// <summary>
    /// Resolves a body prefab name from one of three sources: a visited friend's skin or armor in
    /// the menu, a network player's item list, or the local class equipment. A super-body name and
    /// the class default serve as fallbacks, and an empty choice from any branch is replaced by
    /// GetDefaultBodyObjectName.
    /// </summary>
    public static string GetBodyObject(ClassType classType, bool isSuper, Player player = null, bool ignoreSkin = false)
    {
        // With no player passed, the local-equipment branch is used.
        HunterTypeEnum hunterVisualType = HunterTypeEnum.ManualControl;

        if (player != null)
        {
            hunterVisualType = player.HunterType;
        }

        // In the menu, a visited friend whose character type matches classType overrides the
        // player's own type, so even a passed network player shows the friend's gear.
        if (StagePropertie.instance.gameMode == GHGlobal.GameMode.Menu
            && MenuMainCastle.instance.CurrentVisitFriendInfo != null
            && MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.sCharacterType == (int)classType)
        {
            hunterVisualType = HunterTypeEnum.MenuVisiteFriend;
        }

        string prefabName = string.Empty;
        switch (hunterVisualType)
        {
            case Player.HunterTypeEnum.MenuVisiteFriend:
                // itemCid stays 0 when neither a skin nor armor is found, which leaves prefabName
                // empty and selects the default body.
                int itemCid = 0;
                //스킨 또는 방어구
                if (MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.nSkinID != 0)//친구가 스킨을 입었다면
                {
                    itemCid = MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.nSkinID;
                }
                else
                {
                    EQUIP_INFO equipInfo = MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.equipItems.Find(x => GlobalData.instance.itemAttributesMap[x.cid].ItemType == ITEM_TYPE.ARMOR);
                    if (equipInfo != null)
                    {
                        itemCid = equipInfo.cid;
                    }
                }
                if (itemCid != 0)
                {
                    prefabName = GlobalData.instance.itemAttributesMap[itemCid].PrefabName;
                }
                break;

            case HunterTypeEnum.NetworkAuto:
            case HunterTypeEnum.NetworkManual:
                if (player.NetUserItems == null)
                {
                    Debug.LogError("player.netUserItems == null일 순 없습니다");
                }
                // Walks every network item. A skin returns at once unless ignoreSkin is set, while
                // armor only records its prefab. So a later armor entry replaces an earlier one,
                // and a skin anywhere in the list wins over armor.
                for (int i = 0; i < player.NetUserItems.Count; i++)
                {
                    GlobalData.NormalItemAttribute itemAttribute = player.NetUserItems[i].itemAttribute;
                    switch (itemAttribute.StoreTapType)
                    {
                        case GlobalData.ItemLobbyUiTabType.SKIN:
                            if (ignoreSkin == false)
                                return itemAttribute.PrefabName;
                            break;
                        case GlobalData.ItemLobbyUiTabType.ARMOR:
                            prefabName = itemAttribute.PrefabName;
                            break;
                    }
                }
                break;

            case HunterTypeEnum.AutoControlChangeable:
            case HunterTypeEnum.AutoControl:
            case HunterTypeEnum.ManualControl:
            default:
                if (GHGlobal.classAttributeMap.ContainsKey(classType))
                {
                    // When GetSkinFilter is true, skins are skipped and only the equipped armor
                    // decides the body, the same result as ignoreSkin.
                    bool isSkinFilter = GetSkinFilter();
                    if (isSkinFilter == false)
                    {
                        if (ignoreSkin == false && GHGlobal.classAttributeMap[classType].equipItemMap[ITEM_TYPE.Skin] != null)
                            prefabName = GHGlobal.classAttributeMap[classType].equipItemMap[ITEM_TYPE.Skin].attribute.PrefabName;
                        else if (GHGlobal.classAttributeMap[classType].equipItemMap[ITEM_TYPE.ARMOR] != null)
                            prefabName = GHGlobal.classAttributeMap[classType].equipItemMap[ITEM_TYPE.ARMOR].attribute.PrefabName;
                    }
                    else
                    {
                        if (GHGlobal.classAttributeMap[classType].equipItemMap[ITEM_TYPE.ARMOR] != null)
                            prefabName = GHGlobal.classAttributeMap[classType].equipItemMap[ITEM_TYPE.ARMOR].attribute.PrefabName;
                    }
                }
                else if (isSuper == true)
                {
                    prefabName = GetSuperBodyObjectName(classType);
                }
                break;
        }

        if (string.IsNullOrEmpty(prefabName))
        {
            prefabName = GetDefaultBodyObjectName(classType);
        }
        return prefabName;
    }

    /// <summary>
    /// Coroutine that replaces the current body model, and does nothing when go is null. After each
    /// yield it rechecks go and quits if go became null while the asset bundle was loading;
    /// readyState is then left untouched. readyState becomes LoadCompleteMesh only when every step
    /// finishes.
    /// </summary>
    public IEnumerator PutOnCloth()
    {
        if (go == null)
        {
            yield break;
        }
        // The weapon's local offset is saved before the old body is destroyed, so the weapon can
        // be reparented to the new hand bone with the same offset.
        Vector3 weaponLocalPosition = (weaponTransform == false) ? Vector3.zero : weaponTransform.localPosition;
        if (m_bip != null)
        {
            Destroy(m_bip.gameObject);
        }
        // This binds to the overload that takes the player (Player.HpAndWeapon.cs), so this object is passed
        // as the player and isSuper is false.
        string prefabName = GetBodyObject(classType, this, false);
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));
        if (go == null)
        {
            yield break;
        }
        UnityEngine.Object bodyGO = BundleManager.Load(prefabName);

        if (bodyGO == null)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.LogWarning(string.Format("bodyGO == null, {0}, {1}", prefabName, classType));
            }
            yield break;
        }
        body = TG.Instantiate(bodyGO, transform.position, transform.rotation) as GameObject;
        body.transform.parent = transform;
        body.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        // In the menu, renderers stay hidden while loading continues, and their original enabled
        // flags are kept here. The model then appears all at once, with weapon and textures,
        // instead of piece by piece.
        List<Renderer> childRenderer = new List<Renderer>(3);
        Dictionary<Renderer, bool> childRendererEnable = new Dictionary<Renderer, bool>(3);
        if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
        {
            Renderer[] renderers = body.transform.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                childRendererEnable[renderer] = renderer.enabled;
                renderer.enabled = false;
                childRenderer.Add(renderer);
            }
        }

        // Clip names carry a prefix before the last "__", and only the part after it becomes the
        // name on the new Animation. For example "Warrior__idle" gives index 7 and Substring(9, 13
        // - 7 - 2), which is "idle".
        string animationToken = "__";

        int AddTokenLength = animationToken.Length;

        m_bip = body.GetComponentInChildren<Animation>();

        foreach (AnimationClip clip in clips)
        {
            if (clip == null)
            {
                Debug.LogWarning("clip=" + clip);
                continue;
            }
            int tokenizerIndex = clip.name.LastIndexOf(animationToken);

            // A missing token gives -1, and a token at position 0 or 1 leaves a prefix of at most
            // one character; such clips are skipped.
            if (tokenizerIndex <= 1)
            {
                continue;
            }

            if (m_bip == null)
            {
                Debug.LogError(string.Empty, this.transform);
            }
            
            m_bip.AddClip(clip, clip.name.Substring(tokenizerIndex + AddTokenLength, (clip.name.Length - tokenizerIndex - AddTokenLength)));
        }

        // These paths address bones under the Bip001 root of the new body. The hand bone receives
        // the weapon, and the head nub is kept in headNubTransform.
        headNubTransform = m_bip.transform.FindChild("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head/Bip001 HeadNub");
        rHand = m_bip.transform.FindChild("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");
        // An existing weapon is just moved to the new hand. Otherwise PutOnWeapon creates it
        // first, and in the menu its renderers are hidden too, so they reappear together with the
        // body.
        if (weaponTransform)
        {
            if (rHand != null)
            {
                weaponTransform.parent = rHand;
            }
            weaponTransform.localPosition = weaponLocalPosition;
        }
        else
        {
            yield return StartCoroutine(PutOnWeapon());
            if (go == null)
            {
                yield break;
            }
            if (weaponTransform)
            {
                if (rHand != null)
                {
                    weaponTransform.parent = rHand;
                }

                weaponTransform.localPosition = weaponLocalPosition;

                if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
                {
                    Renderer[] renderers = weaponTransform.GetComponentsInChildren<Renderer>();
                    foreach (Renderer renderer in renderers)
                    {
                        childRendererEnable[renderer] = renderer.enabled;
                        renderer.enabled = false;
                        childRenderer.Add(renderer);
                    }
                }
            }
        }

        // In the menu, the first skinned mesh whose name ends in "ace" gets the larger texture
        // from GHGlobal.LoadBigTexture; only that one mesh is changed.
        if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
        {
            if (m_bip != null)
            {
                SkinnedMeshRenderer[] smrs = m_bip.GetComponentsInChildren<SkinnedMeshRenderer>();
                for (int i = 0; i < smrs.Length; i++)
                {
                    if (smrs[i].name.EndsWith("ace"))
                    {
                        SkinnedMeshRenderer currentSmr = smrs[i];
                        GHGlobal.LoadBigTexture(currentSmr);
                        break;
                    }
                }
            }
        }

        // The enchant grade comes from the same kind of source that chose the body: network items,
        // the visited friend's armor, or the local class armor. A grade of 0 means no effect.
        int enchantIndex = 0;

        if (HunterType == HunterTypeEnum.NetworkAuto
            || HunterType == HunterTypeEnum.NetworkManual)
        {
            for (int i = 0; i < NetUserItems.Count; i++)
            {
                DATA_ITEM_INFO item = NetUserItems[i];

                if (item.itemAttribute.ItemType == ITEM_TYPE.ARMOR)
                {
                    enchantIndex = item.iGrade;
                    break;
                }
            }
        }
        else if (StagePropertie.instance.gameMode == GHGlobal.GameMode.Menu
            && MenuMainCastle.instance.CurrentVisitFriendInfo != null
            && MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.sCharacterType == (int)classType)
        {
            EQUIP_INFO equipItem = MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.equipItems.Find(x => GlobalData.instance.itemAttributesMap[x.cid].ItemType == ITEM_TYPE.ARMOR);
            if (equipItem != null)
            {
                enchantIndex = equipItem.sGrade;
            }
        }
        else if (GHGlobal.classAttributeMap.ContainsKey(classType) == true
            && GHGlobal.classAttributeMap[classType].equipItemMap.ContainsKey(ITEM_TYPE.ARMOR) == true
            && GHGlobal.classAttributeMap[classType].equipItemMap[ITEM_TYPE.ARMOR] != null)
        {
            enchantIndex = GHGlobal.classAttributeMap[classType].equipItemMap[ITEM_TYPE.ARMOR].enchantIndex;
        }

        if (enchantIndex > 0)
        {
            // GetEnchantArmorEffectName caps the grade by reference, so enchantIndex itself is at
            // most 7 afterwards. The effect is parented to the spine bone with zero local offset
            // and rotation, so it follows the body.
            string armorEnchantEffectName = GetEnchantArmorEffectName(ref enchantIndex);

            Transform spineTr = m_bip.transform.FindChild("Bip001/Bip001 Pelvis/Bip001 Spine");

            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(armorEnchantEffectName));
            if (go == null)
            {
                yield break;
            }
            GameObject bodyEnchantEffect = BundleManager.InstantiateObject(armorEnchantEffectName) as GameObject;
            bodyEnchantEffect.transform.parent = spineTr.transform;
            bodyEnchantEffect.transform.localPosition = Vector3.zero;
            bodyEnchantEffect.transform.localRotation = Quaternion.identity;
        }

        // Menu mode uses the info idle pose, except for the magician class, which keeps the normal
        // idle.
        string animationClipName = AniKind.idle;
        if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
        {
            if (classType != ClassType.PC_Magician)
            {
                animationClipName = AniKind.infoIdle;
            }
        }
        if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
        {
            // Renderers hidden earlier get their saved flags back. If any was destroyed meanwhile,
            // the coroutine ends here, so no animation plays and readyState is not set.
            for (int i = 0; i < childRenderer.Count; i++)
            {
                if (childRenderer[i] == null)
                {
                    yield break;
                }
                childRenderer[i].enabled = childRendererEnable[childRenderer[i]];
            }
        }
        PlayAnimation(animationClipName);
        readyState = ReadyState.LoadCompleteMesh;
    }

    /// <summary>
    /// Maps an armor grade to an effect prefab name and clamps grades above 7 in place. For example
    /// a grade of 9 becomes 7 and yields "ArmorEffect7"; grades up to 7 pass through unchanged.
    /// </summary>
    public static string GetEnchantArmorEffectName(ref int enchantIndex)
    {
        if (enchantIndex > 7)
        {
            enchantIndex = 7;
        }
        string result = string.Format("ArmorEffect{0}", enchantIndex);
        return result;
    }

    /// <summary>
    /// Raises the class level through gHGlobal, recomputes upgrade values, and refills HP and mana
    /// to their new maxima before any effects start. At level 50 or above, a system chat line is
    /// sent with the user's nickname, the localized class name and 50. Classes other than the three
    /// listed leave the class name empty.
    /// </summary>
    public void LevelUp()
    {
        gHGlobal.LevelUp(classType);
        InitUpgradeValue();
        SetHP(HpMax);
        SetMana(SpMax);

        StartCoroutine(InstantiateLevelUpEffectUI());

        if (classAttribute.Level >= 50)
        {
            string strClassType = string.Empty;
            switch (classType)
            {
                case ClassType.PC_Warrior:
                    strClassType = GetLoc.Get("워리어");
                    break;
                case ClassType.PC_Archer:
                    strClassType = GetLoc.Get("아처");
                    break;
                case ClassType.PC_Magician:
                    strClassType = GetLoc.Get("위자드");
                    break;
            }
            string sysChatMsg = string.Format(GetLoc.Get("채팅알림_최대레벨달성"), GHGlobal.instance.userInfo.nickName, strClassType, 50);
            ServerMessage.instance.SendChatMessage(sysChatMsg, (int)Config.eChatType.System);
        }

        if (!string.IsNullOrEmpty(levelUpEffect))
        {
            StartCoroutine(InstantiateLevelUpCo());
        }
    }

    /// <summary>
    /// Loads and spawns the level-up UI at the player, then polls each frame until
    /// LevelUpEffect.instance exists before turning it on. The local go shadows the field of the
    /// same name.
    /// </summary>
    IEnumerator InstantiateLevelUpEffectUI()
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("LevelUpEffectUI"));

        GameObject go = BundleManager.InstantiateObject("LevelUpEffectUI", transform.position, Quaternion.identity) as GameObject;
        if (GHGlobal.ShowDebugLog)
        {
            print(go);
        }
        while (LevelUpEffect.instance == null)
        {
            yield return null;
        }
        LevelUpEffect.instance.TurnOn();
    }

    /// <summary>
    /// Spawns the levelUpEffect prefab at effectTransformParent and attaches a MoveToTarget aimed
    /// at this player's transform.
    /// </summary>
    IEnumerator InstantiateLevelUpCo()
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(levelUpEffect));

        GameObject moveToThisObject = BundleManager.InstantiateObject(levelUpEffect,
                                                             effectTransformParent.transform.position,
                                                             Quaternion.identity) as GameObject;
        MoveToTarget moveToTarget = moveToThisObject.AddComponent<MoveToTarget>();
        moveToTarget.target = transform;
    }

    /// <summary>
    /// Stage experience is kept per class in gHStage.getExp, indexed by the class enum's integer
    /// value.
    /// </summary>
    public int GetStageEarnedExp()
    {
        return gHStage.getExp[(int)classType];
    }

    /// <summary>
    /// Negative gains count as 0. The stage total grows only when IncreaseExp returns true, so exp
    /// gained at the level cap is not counted. The final check logs an error when the selected
    /// player's stage total is above 100 and also above gHGlobal.mobExp.
    /// </summary>
    public void SetStageEarnedExp(int exp)
    {
        if (exp < 0)
        {
            exp = 0;
        }

        if (IncreaseExp(exp))
        {
            gHStage.getExp[(int)classType] += exp;
        }

        if (SelectPlayer.GetStageEarnedExp() > 100 && SelectPlayer.GetStageEarnedExp() > gHGlobal.mobExp)
        {
            Debug.LogError(string.Format("Player.SelectPlayer.GetStageEarnedExp() : {0}< gHGlobal.mobExp : {1}", SelectPlayer.GetStageEarnedExp(), gHGlobal.mobExp));
        }
    }

    /// <summary>
    /// Adds exp and levels up once for each full NextExp it contains, carrying the remainder. For
    /// example, Exp 80 with NextExp 100 and a gain of 50 gives 130, then one LevelUp leaves 30; the
    /// bar then shows 30 divided by the NextExp in effect after LevelUp. At level 50 or above it
    /// returns false and changes nothing.
    /// </summary>
    public bool IncreaseExp(int exp)
    {
        if (classAttribute.Level >= 50)
        {
            return false;
        }

        classAttribute.Exp += exp;
        int tempLogicTeset = 0;
        while (classAttribute.Exp >= playerAttribute.NextExp)
        {
            classAttribute.Exp -= playerAttribute.NextExp;
            LevelUp();
            // More than ten level-ups in one call stop the loop and return false. The exp stays
            // added, but the bar is not updated and the caller does not add it to the stage total.
            if (++tempLogicTeset > 10)
            {
                Debug.LogWarning("tempLogicTeset > 10");
                return false;
            }
        }
        SetExpBar((float)classAttribute.Exp / (float)playerAttribute.NextExp);
        return true;
    }

    /// <summary>
    /// A fill of 0, or above 1, leaves the bar as it is; the slot and its exp image are optional.
    /// </summary>
    public void SetExpBar(float fillAmount)
    {
        if (fillAmount == 0)
        {
            return;
        }
        if (fillAmount > 1.0f)
        {
            return;
        }
        if (characterSlot)
        {
            if (characterSlot.exp)
            {
                characterSlot.exp.fillAmount = fillAmount;
            }
        }
    }

    /// <summary>
    /// Setting false also clears Fsm. When the dev option is on, a debug print shows the old and
    /// new values, name, NetworkID and IsNetworkActor.
    /// </summary>
    public bool FsmLoopAlive
    {
        set
        {
            if (GHGlobal.DevOption[DevOptionType.ShowFsmLoopAlive])
            {
                print(string.Format("{2} {3} {4}, fsmLoopAlive = value :: {0} -> {1}", fsmLoopAlive, value, name, NetworkID, IsNetworkActor));
            }
            fsmLoopAlive = value;
            if (!value)
            {
                Fsm = null;
            }
        }
        get { return fsmLoopAlive; }
    }

    /// <summary>
    /// Stops the agent by zeroing its speed rather than disabling it. On resume, the selected
    /// player moves at MoveSpeed and all others at petSpeed.
    /// </summary>
    public void NavAgentUpdate(bool state)
    {
        if (navMeshAgent)
        {
            if (!state)
            {
                navMeshAgent.speed = 0;
            }
            else 
            {
                navMeshAgent.speed = IsSelectPlayer ? MoveSpeed : petSpeed;
            }
        }
    }

    /// <summary>
    /// Runs toward AttackTarget until it is in skill range. Without a target, it switches to the
    /// default-move state that fits the hunter type; other hunter types just end this state.
    /// </summary>
    IEnumerator SkillMoveToTarget()
    {
        NavAgentUpdate(true);
        if (AttackTarget == null)
        {
            switch (HunterType)
            {
                case Player.HunterTypeEnum.AutoControlChangeable:
                    NetworkValueCheckFsm = DefaultPositionMoveAC;
                    break;

                case Player.HunterTypeEnum.AutoControl:
                case Player.HunterTypeEnum.NetworkManual:
                    NetworkValueCheckFsm = DefaultPositionMove;
                    break;
            }

            yield break;
        }
        string clipName = AniKind.run;

        PlayAnimation(clipName, 0, true);

        // The destination is set once from the target's position at this moment and is not
        // refreshed inside the loop.
        Destination = AttackTarget.transform.position;

        // One frame passes so the agent's remainingDistance reflects the new destination before it
        // is read.
        yield return null;

        if(CurrentAiUseSkill == null)
        {
            yield break;
        }

        // The loop runs until a state change, the target disappears, the target is within skill
        // range, or the agent is within its own radius of the destination. CanSkillAcOrAi may also
        // take over and end it.
        while (!stateChange && AttackTarget && (!IsAttackableDistanceTarget(AttackTarget, CurrentAiUseSkill.aiSkillAttribute.useableSkillDistance)) && navMeshAgent.remainingDistance > navMeshAgent.radius)
        {
            LookAtMoveDestination();
            if (CanSkillAcOrAi() == true)
            {
                break;
            }
            yield return null;
        }

        // Unless another state was set, IsSkillAttackAC gets the first chance to act. After that,
        // a lost target returns to MainFSM and a present one moves on to OnAttack.
        if (!stateChange)
        {
            if (IsSkillAttackAC())
            {
                yield break;
            }
            if (AttackTarget == null)
            {
                MainFSM();
            }
            else
            {
                NetworkValueCheckFsm = OnAttack;
            }
        }
    }

    /// <summary>
    /// Range check between centres that adds both radii to the skill distance. With radii of 0.5
    /// and 0.5 and a skill distance of 2, any target within 3 units counts.
    /// </summary>
    bool IsAttackableDistanceTarget(Attackable target, float skillDistance)
    {
        return Vector3.Distance(target.transform.position, transform.position) <= target.GetRadius() + GetRadius() + skillDistance;
    }

    /// <summary>
    /// Waits until the agent's remaining path is within its radius plus the current skill's
    /// distance, then attacks. A disabled agent ends the state at once.
    /// </summary>
    IEnumerator SkillMoveToPosition()
    {
        if (!navMeshAgent.enabled)
        {
            yield break;
        }

        yield return null;

        while (!stateChange && navMeshAgent.remainingDistance > navMeshAgent.radius + CurrentAiUseSkill.aiSkillAttribute.useableSkillDistance)
        {
            LookAtMoveDestination();
            yield return null;
        }

        if (!stateChange)
        {
            NetworkValueCheckFsm = OnAttack;
        }
    }

    /// <summary>
    /// Follows the transform from GetFollowTransform at a fixed offset, rebuilding the destination
    /// each frame while it moves.
    /// </summary>
    protected virtual IEnumerator DefaultPositionMove()
    {
        if (!navMeshAgent.enabled)
        {
            yield break;
        }
        NavAgentUpdate(true);
        Transform toTransform = GetFollowTransform();
        if (toTransform == null)
            yield break;
        // myPetPos.x runs along the follow transform's forward, myPetPos.y along its right, and
        // the vertical part is dropped. For example, myPetPos (-2, 1) with forward +z and right +x
        // gives an offset of (1, 0, -2): one unit right and two behind.
        Vector3 offsetPositionFromPlayer = toTransform.forward * myPetPos.x + toTransform.right * myPetPos.y;
        Destination = toTransform.position + new Vector3(offsetPositionFromPlayer.x, 0, offsetPositionFromPlayer.z);
        string clipName = AniKind.monster_run;

        PlayAnimation(clipName, true);
        while (!stateChange && navMeshAgent.remainingDistance > navMeshAgent.radius)
        {
            LookAtMoveDestination();
            Destination = toTransform.position + new Vector3(offsetPositionFromPlayer.x, 0, offsetPositionFromPlayer.z);
            // A skill chosen by CanSkill ends the follow loop early.
            if (CanSkill())
            {
                break;
            }
            yield return null;
        }

        if (!stateChange)
        {
            MainFSM();
        }
    }

    /// <summary>
    /// Distance in the horizontal plane: the own position takes the target's height, so height
    /// differences don't count.
    /// </summary>
    protected float GetDistance(Vector3 toPos)
    {
        Vector3 pos = transform.position;
        pos.y = toPos.y;
        return Vector3.Distance(toPos, pos);
    }

    /// <summary>
    /// Decision point for auto-controlled hunters; without autoControllMode nothing happens.
    /// AutoControl hunters, and NetworkAuto hunters that are not offline actors, use MainFSMAC
    /// instead.
    /// </summary>
    protected virtual void MainFSM()
    {
        if (!autoControllMode)
        {
            return;
        }
        if (HunterType == Player.HunterTypeEnum.AutoControl
            || (HunterType == Player.HunterTypeEnum.NetworkAuto
                && IsOfflineActor == false))
        {
            MainFSMAC();
            return;
        }

        // While stateChange is set, the pending state is left to run.
        if (stateChange)
        {
            if (logOn)
            {
                Debug.Log("main :: stateChange:" + fsm.Method.ToString());
                LogString("main :: stateChange:" + fsm.Method.ToString());
            }
            return;
        }

        if (logOn)
        {
            Debug.Log("MainFSM");
            LogString("MainFSM");
        }

        // The selected player idles, as does a hunter within nearPlayerDistance plus
        // nearPlayerDistanceOffset of its follow target. Anything farther moves back toward that
        // target.
        if (IsSelectPlayer || GetDistance(GetFollowTransform().position) < nearPlayerDistance + nearPlayerDistanceOffset)
        {
            NetworkValueCheckFsm = IdleAnimation;
        }
        else
        {
            NetworkValueCheckFsm = DefaultPositionMove;
        }
    }

    /// <summary>
    /// Stops movement and the nav agent, plays the death clip, and waits for another state to be
    /// set.
    /// </summary>
    public virtual IEnumerator AiDie()
    {
        moveControll.MoveVector = Vector3.zero;
        PlayAnimation(AniKind.die, 0.5f);
        NavAgentUpdate(false);
        yield return null;
        while (!stateChange)
        {
            yield return null;
        }

        if (!stateChange)
        {
            MainFSM();
        }
    }

    /// <summary>
    /// Plays idle with movement and the agent stopped. The selected player just waits for a state
    /// change. Others keep facing the selected player while they stay near their follow target, and
    /// leave either for a skill or, once out of range, for MainFSM, which sends them moving.
    /// </summary>
    public virtual IEnumerator IdleAnimation()
    {
        moveControll.MoveVector = Vector3.zero;
        PlayAnimation(AniKind.idle, 0.5f);
        NavAgentUpdate(false);

        if (isSelectPlayer)
        {
            while (!stateChange)
            {
                yield return null;
            }
        }
        else
        {
            Transform toTransform = GetFollowTransform();
            while (!stateChange && GetDistance(toTransform.position) < nearPlayerDistance + nearPlayerDistanceOffset)
            {
                if (CanSkill())
                {
                    break;
                }
                LookAtSelectPlayer();
                yield return null;
            }
        }
        if (!stateChange)
        {
            MainFSM();
        }
    }

    #region	AI
    public PlayerAttackBase.CustomAttack CurrentAiUseSkill
    {
        get { return currentAiUseSkill; }
        set { currentAiUseSkill = value; }
    }
    /// <summary>
    /// A locked target is kept while it is alive. Any other assignment, including null, clears the
    /// lock.
    /// </summary>
    public override Attackable AttackTarget
    {
        set
        {
            if (isLockAttackTarget && attackTarget.state != State.Die)
            {
                return;
            }
            isLockAttackTarget = false;
            attackTarget = value;
        }
    }

    /// <summary>
    /// Decides whether an AI hunter starts a skill now and, if so, sets the skill, target and next
    /// state. Dead or silenced hunters never start one, and offline actors defer to CanSkillAcOrAi.
    /// The selected player itself, and hunters farther than skillUseablePlayerDistance from it, are
    /// excluded.
    /// </summary>
    protected virtual bool CanSkill()
    {
        if (state == State.Die)
        {
            return false;
        }
        if (GetisSilence())
        {
            return false;
        }
        if (IsOfflineActor)
        {
            return CanSkillAcOrAi();
        }

        if (SelectPlayer == this)
        {
            return false;
        }

        if (GetDistance(SelectPlayer.transform.position) > skillUseablePlayerDistance)
        {
            return false;
        }
        // Searches are throttled to one per findDelay. The next time is set before the later
        // checks, so a failed attempt still waits.
        if (Time.time < nextFindTime)
        {
            return false;
        }
        nextFindTime = Time.time + findDelay;

        if (!IsAttackStartTiming())
        {
            return false;
        }

        // The previous skill choice and candidate lists are reset before this round's candidates
        // are collected.
        CurrentAiUseSkill = null;

        aiAttackNChances.Clear();
        aiAttacks.Release();

        float allChance = 0;

        // A skill is a candidate only if it is affordable with current mana, off cooldown, and its
        // target type's condition holds. For the buff types the HP ratio must be at or below
        // activeBuffHp; for the count types the combo or monster count must reach useTargetValue.
        // Each candidate's chance is added to allChance.
        foreach (PlayerAttackBase.CustomAttack attack in playerAttackBase.allAiAttacks)
        {
            if (attack.skill.UseSp > manaPoint)
            {
                continue;
            }

            if (attack.nextEnableTime > Time.time)
            {
                continue;
            }
            float hpRatio;
            switch (attack.aiSkillAttribute.useTarget)
            {
                case PlayerAttackBase.PetSkillAttribute.useTargetType.minimumHpBuffSelectPlayer:
                    hpRatio = (float)SelectPlayer.HitPoint / (float)SelectPlayer.HpMax;
                    if (attack.aiSkillAttribute.activeBuffHp < hpRatio)
                    {
                        continue;
                    }
                    attack.aiSkillAttribute.increasedChance = attack.aiSkillAttribute.chance + attack.aiSkillAttribute.chance * (1 - hpRatio);

                    break;

                case PlayerAttackBase.PetSkillAttribute.useTargetType.minimumHpBuffParty:
                    Player minHpPlayer = this;
                    foreach (Player player in AllPlayers)
                    {
                        if (minHpPlayer.HitPoint > player.HitPoint)
                        {
                            minHpPlayer = player;
                        }
                    }
                    hpRatio = (float)SelectPlayer.HitPoint / (float)SelectPlayer.HpMax;
                    if (attack.aiSkillAttribute.activeBuffHp < hpRatio)
                    {
                        continue;
                    }
                    attack.aiSkillAttribute.increasedChance = attack.aiSkillAttribute.chance + attack.aiSkillAttribute.chance * (1 - hpRatio);
                    break;
                case PlayerAttackBase.PetSkillAttribute.useTargetType.ManyPlayerCombo:
                    if(SelectPlayer.comboCount < attack.aiSkillAttribute.useTargetValue)
                    {
                        continue;
                    }
                    break;
                case PlayerAttackBase.PetSkillAttribute.useTargetType.ManyMonsterCount:
                    if(MonsterFSM.monsters.Count < attack.aiSkillAttribute.useTargetValue)
                    {
                        continue;
                    }
                    break;
            }
            attack.aiSkillAttribute.increasedChance = attack.aiSkillAttribute.chance;
            allChance += attack.aiSkillAttribute.increasedChance;
            aiAttacks.Add(attack);
        }

        // With no weighted candidate, no skill is used this time.
        if (allChance <= 0)
        {
            return false;
        }

        // Builds cumulative shares of allChance for each candidate. For example, weights 2, 1 and
        // 1 give 0.5, 0.75 and 1.0; a random value of 0.6 is first exceeded by 0.75, so the second
        // skill is used.
        float tempAllChance = 0;
        foreach (PlayerAttackBase.CustomAttack attack in aiAttacks)
        {
            float chance = attack.aiSkillAttribute.increasedChance / allChance;
            aiAttackNChances[attack] = (chance + tempAllChance);
            tempAllChance = aiAttackNChances[attack];
        }

        float value = UnityEngine.Random.value;
        foreach (KeyValuePair<PlayerAttackBase.CustomAttack, float> attack in aiAttackNChances)
        {
            if (attack.Value > value)
            {
                CurrentAiUseSkill = attack.Key;
                break;
            }
        }

        // The target depends on the skill's target type: the nearest enemy for the enemy-facing
        // types, the party member with the lowest hit points, or the selected player. When no
        // enemy is found, the skill is dropped and the method returns false.
        switch (CurrentAiUseSkill.aiSkillAttribute.useTarget)
        {
            case PlayerAttackBase.PetSkillAttribute.useTargetType.nearest:
                AttackTarget = Attackable.FindNearestAttackTarget(this, transform.position, isAlly, float.MaxValue);
                if (AttackTarget == null)
                {
                    CurrentAiUseSkill = null;
                }
                else
                {
                    aiMoveType = AiMoveType.targetObject;
                }
                break;

            case PlayerAttackBase.PetSkillAttribute.useTargetType.enemyGroupFirst:
                AttackTarget = Attackable.FindNearestAttackTarget(this, transform.position, isAlly, float.MaxValue);
                if (AttackTarget == null)
                {
                    CurrentAiUseSkill = null;
                }
                else
                {
                    aiMoveType = AiMoveType.targetObject;
                }
                break;

            case PlayerAttackBase.PetSkillAttribute.useTargetType.minimumHpBuffParty:
                Player minHpPlayer = this;
                foreach (Player player in AllPlayers)
                {
                    if (minHpPlayer.HitPoint > player.HitPoint)
                    {
                        minHpPlayer = player;
                    }
                }
                AttackTarget = minHpPlayer;
                aiMoveType = AiMoveType.targetObject;
                break;

            case PlayerAttackBase.PetSkillAttribute.useTargetType.selectPlayer:
                AttackTarget = SelectPlayer;
                aiMoveType = AiMoveType.targetObject;
                break;

            case PlayerAttackBase.PetSkillAttribute.useTargetType.ManyMonsterCount:
            case PlayerAttackBase.PetSkillAttribute.useTargetType.ManyPlayerCombo:
                AttackTarget = Attackable.FindNearestAttackTarget(this, transform.position, isAlly, float.MaxValue);
                if(AttackTarget == null)
                {
                    CurrentAiUseSkill = null;
                }
                else
                {
                    aiMoveType = AiMoveType.targetObject;
                }
                break;
        }

        if(CurrentAiUseSkill == null)
        {
            return false;
        }

        // The cooldown starts now: skill CoolTime plus the AI's addCoolTime. For example, 5 and 1
        // at time 10 give 16.
        CurrentAiUseSkill.nextEnableTime = CurrentAiUseSkill.skill.CoolTime + CurrentAiUseSkill.aiSkillAttribute.addCoolTime + Time.time;
        Vector3 destination = AttackTarget.transform.position;

        // Within useableSkillDistance, measured horizontally, it attacks at once. Otherwise it
        // moves toward the target object or position, according to aiMoveType.
        if (CurrentAiUseSkill.aiSkillAttribute.useableSkillDistance > GetDistance(destination))
        {
            NetworkValueCheckFsm = OnAttack;
        }
        else
        {
            switch (aiMoveType)
            {
                case AiMoveType.targetObject:
                    NetworkValueCheckFsm = SkillMoveToTarget;
                    break;
                case AiMoveType.targetPosition:
                    NetworkValueCheckFsm = SkillMoveToPosition;
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Faces the target in the horizontal plane, then turns 180 degrees about the vertical axis, so
    /// forward ends up pointing straight away from the target.
    /// </summary>
    protected void LookAtAxisY(Vector3 targetPosition)
    {
        targetPosition.y = transform.position.y;
        transform.LookAt(targetPosition);
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("T : {0}, Me: {1}, R : {2}", targetPosition, transform.position, transform.rotation));
        }
        transform.RotateAround(transform.position, Vector3.up, 180);
    }

    /// <summary>
    /// Turns toward AttackTarget and plays the combo clip built from AniKind.Combat and
    /// comboTable.aiAttack, for that attack's run time. With a chosen skill, it starts the matching
    /// attack through playerAttackBase when no Fsm is running, and resets nextFindTime so the next
    /// CanSkill is not throttled. Without a skill, it returns to MainFSM. The coroutine ends in the
    /// same frame.
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
    public virtual IEnumerator OnAttack()
    {
        LookAtAxisY(AttackTarget.transform.position);
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(Time.time + " : " + ((comboTable.aiAttack == null) ? "null" : "not null") + " / " + AniKind.Combat + comboTable.aiAttack.animationName + " / " + comboTable.aiAttack.animationRunTime);
        }
        string clipName = AniKind.Combat + comboTable.aiAttack.animationName;
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(Time.time + " : clipName=" + clipName);
        }
        float clipTime = comboTable.aiAttack.animationRunTime;
        PlayAnimation(clipName, clipTime);
        isNormalAttacking = false;
        if (CurrentAiUseSkill != null)
        {
            if (this.Fsm == null)
            {
                this.Fsm = playerAttackBase.UseSelectAttack(AniKind.Combat + comboTable.aiAttack.animationName);
            }
            this.nextFindTime = Time.time + 0;
            isNormalAttacking = false;
        }
        else
        {
            MainFSM();
        }
        yield break;
    }

    protected bool IsAttackStartTiming()
    {
        return aiAttackChance < UnityEngine.Random.value  && false;
    }

    #endregion
}
