/*
 * Builds a five-slot arena lineup screen from the user's match guardian map and starts matchmaking
 * from it. Init looks up the child UI objects once, then runs the RefreshGuardianInfo coroutine.
 * That coroutine drops lower-grade duplicates within a guardian group and trims the lineup to the
 * league cost cap, sending the new deployment to the server if anything changed. It then fills
 * each occupied slot with an icon, labels and a spawned 3D model, and blanks the rest. Slot
 * buttons open the guardian list for their slot, and MessageStart checks the lineup before hiding
 * the screen and requesting a match, whose reply OnFindMatchPlayer handles.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Client;
using Data;
using Server;
using static Server.MsgStruct;

/// <summary>
/// Each five-element array is indexed by slot, and slot i corresponds to the child object
/// "Guardian{i+1}".
/// </summary>
public class LeagueMonsterChange : GHSingleton<LeagueMonsterChange, LeagueMonsterChangeAttribute>
{
    /// <summary>
    /// Cost cap taken from costAttributeMap for the user's MaxLevel; RefreshGuardianInfo sets it
    /// and MessageStart compares against it.
    /// </summary>
    int leagueCost;
    TextMesh textCost;

    UITexture[] guardianIcon = new UITexture[5];
    UILabel[] Level = new UILabel[5];
    UISprite[] LevelBg = new UISprite[5];
    UILabel[] skillLevel = new UILabel[5];
    Transform[] spawnPosition = new Transform[5];
    UISprite[] starGradeBg = new UISprite[5];                           //등급배경
    GameObject[] starGradeGroup = new GameObject[5];                        //강화등급 표시 UI 풀팩 오브젝트
    UISprite[] faceRectGroup = new UISprite[5];                         //별위치 보정용 UISprite
    /// <summary>
    /// Spawned models per slot, kept across refreshes so a slot whose monster is unchanged is not
    /// reloaded.
    /// </summary>
    MonsterFSM[] attackerGuardian = new MonsterFSM[5];

    GameObject[] enchantGroup = new GameObject[5];
    UILabel[] enchantValue = new UILabel[5];

    Transform[] ChangeButton = new Transform[5];
    Transform StartButton;

    /// <summary>
    /// Makes SettingPrefabs run only on the first Init, since the child lookups never change.
    /// </summary>
    bool isSettingPrefabs;

    /// <summary>
    /// Total NeedPopulation of the lineup after pruning and trimming; MessageStart blocks the match
    /// when it exceeds leagueCost.
    /// </summary>
    int sumGuardianCost;

    /// <summary>
    /// Resolves every per-slot child by path, so slot 0 reads "Guardian1/...", and caches the cost
    /// label and buttons.
    /// </summary>
    private void SettingPrefabs()
    {
        for (int i = 0; i < 5; i++)
        {
            guardianIcon[i] = transform.FindChild(string.Format("Guardian{0}/GuardianIcon", i + 1)).GetComponent<UITexture>();
            Level[i] = transform.FindChild(string.Format("Guardian{0}/Level", i + 1)).GetComponent<UILabel>();
            LevelBg[i] = transform.FindChild(string.Format("Guardian{0}/LevelBg", i + 1)).GetComponent<UISprite>();
            skillLevel[i] = transform.FindChild(string.Format("Guardian{0}/SkillLevel", i + 1)).GetComponent<UILabel>();
            spawnPosition[i] = transform.FindChild(string.Format("Guardian{0}/SpawnPosition", i + 1));
            starGradeBg[i] = transform.FindChild(string.Format("Guardian{0}/StarGradeBg", i + 1)).GetComponent<UISprite>();
            starGradeGroup[i] = transform.FindChild(string.Format("Guardian{0}/StarGradeGroup", i + 1)).gameObject;
            faceRectGroup[i] = transform.FindChild(string.Format("Guardian{0}/faceRect", i + 1)).GetComponent<UISprite>();

            enchantGroup[i] = transform.FindChild(string.Format("Guardian{0}/EnchantGroup", i + 1)).gameObject;
            // The enchant badge starts hidden and is shown later only for slots whose guardian has
            // an arena enchant.
            enchantGroup[i].SetActive(false);
            enchantValue[i] = transform.FindChild(string.Format("Guardian{0}/EnchantGroup/EnchantValue", i + 1)).GetComponent<UILabel>();
        }

        textCost = transform.FindChild("Cost/TextCost").GetComponent<TextMesh>();
        // The buttons cached here are activated by RefreshGuardianInfo, so this must run before
        // that coroutine starts.
        GetButtonTransform_Set();
    }

    /// <summary>
    /// Registers a closer keyed by this object's instance ID so a generic close action calls
    /// MessageClose; OnDisable removes the same key.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UICloser _uicloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        _uicloser.closeFn = MessageClose;
        _uicloser.tr = transform;

        GHGlobal.PushUiCloserStack(_uicloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    /// <summary>
    /// Entry point that shows the screen: it registers for unload, caches children once, switches
    /// the top menu mode and starts the refresh.
    /// </summary>
    public void Init()
    {
        StagePropertie.RegisteUnload(this, false);

        if (!isSettingPrefabs)
        {
            SettingPrefabs();
            isSettingPrefabs = true;
        }

        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.LeagueMonsterChange);
        MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.LeagueMonsterChange;

        StartCoroutine(RefreshGuardianInfo());
    }

    /// <summary>
    /// Sanitizes the lineup, syncs changes to the server, then renders all five slots; it yields
    /// while models load, so slot visuals appear over several frames.
    /// </summary>
    IEnumerator RefreshGuardianInfo()
    {
        StartButton.gameObject.SetActive(true);
        for (int i = 0; i < 5; i++)
        {
            ChangeButton[i].gameObject.SetActive(true);
        }

        sumGuardianCost = 0;
        // Marks slots filled by a lineup entry; the final loop blanks every slot still false.
        bool[] usedIndex = new bool[5];

        // Groups lineup entries by the first ID of each guardian's group list, so entries from the
        // same group share one key.
        Dictionary<int, List<MyMatchGuardianInfo>> tempdic = new Dictionary<int, List<MyMatchGuardianInfo>>();
        foreach (MyMatchGuardianInfo info in GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Values)
        {
            List<int> sameGuardianList = GlobalData.instance.guardianGroupMap[info.guardianID];

            if (!tempdic.ContainsKey(sameGuardianList[0]))
            {
                tempdic[sameGuardianList[0]] = new List<MyMatchGuardianInfo>();
            }

            tempdic[sameGuardianList[0]].Add(info);
        }

        List<long> exceptUID = new List<long>();

        // In each group with two or more entries, every entry below the group's highest StarGrade
        // is removed and ties at the top all stay: grades 3, 5, 5 remove only the 3.
        foreach (KeyValuePair<int, List<MyMatchGuardianInfo>> item in tempdic)
        {
            if (item.Value.Count <= 1)
            {
                continue;
            }

            List<MyMatchGuardianInfo> childList = item.Value;

            int maxGrade = 0;
            for (int i = 0; i < childList.Count; i++)
            {
                int guardianID = childList[i].guardianID;
                int grade = GlobalData.GetGuardianAttributeByGuardianID(guardianID).StarGrade;
                if (maxGrade < grade)
                {
                    maxGrade = grade;
                }
            }

            for (int i = 0; i < childList.Count; i++)
            {
                int guardianID = childList[i].guardianID;
                int grade = GlobalData.GetGuardianAttributeByGuardianID(guardianID).StarGrade;
                if (maxGrade > grade)
                {
                    if (GHGlobal.ShowDebugLog) { print(string.Format(" 제외 : {0}, {1}", childList[i].itemUID, GlobalData.GetMonsterAttributeByGuardianID(guardianID).Name)); }
                    exceptUID.Add(childList[i].itemUID);
                }
            }
        }

        // Set whenever the map changes, so the server receives the new deployment once at the end.
        bool changeArenaGuardianDeployInfo = false;
        if (exceptUID.Count > 0)
        {
            changeArenaGuardianDeployInfo = true;
            for (int i = 0; i < exceptUID.Count; i++)
            {
                GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Remove(exceptUID[i]);
            }
        }

        foreach (MyMatchGuardianInfo info in GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Values)
        {
            sumGuardianCost += GlobalData.GetMonsterAttributeByGuardianID(info.guardianID).NeedPopulation;
        }

        leagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
        // Greedy trim in the map's enumeration order: each entry is kept if it still fits and
        // skipped otherwise, so a later cheaper one can fit. With cap 10 and costs 6, 5, 3, it
        // keeps 6 and 3 for a total of 9.
        if (leagueCost < sumGuardianCost)
        {
            print(string.Format("코스트가 넘었습니다. 현재 코스트 {0}/리그코스트 {1}", sumGuardianCost, leagueCost));
            List<MyMatchGuardianInfo> newGuardianDeploy = new List<MyMatchGuardianInfo>(4);
            int newSumcost = 0;

            foreach (MyMatchGuardianInfo info in GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Values)
            {
                if (newSumcost + GlobalData.GetMonsterAttributeByGuardianID(info.guardianID).NeedPopulation <= leagueCost)
                {
                    newGuardianDeploy.Add(info);
                    newSumcost += GlobalData.GetMonsterAttributeByGuardianID(info.guardianID).NeedPopulation;
                }
            }

            // The map is rebuilt from the kept entries, keyed by itemUID as before.
            GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Clear();

            for (int i = 0; i < newGuardianDeploy.Count; i++)
            {
                GHGlobal.instance.userInfo.myMatchGuardianInfoMap[newGuardianDeploy[i].itemUID] = newGuardianDeploy[i];
            }

            changeArenaGuardianDeployInfo = true;
            sumGuardianCost = newSumcost;
        }

        if (changeArenaGuardianDeployInfo)
        {
            // The request is not awaited, and the display below is built from the local map.
            ServerMessage.instance.SendGuardianConfigRequest(GHGlobal.instance.userInfo.myMatchGuardianInfoMap, Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_DEPLOY_MONSTER_ARENA, ServerMessage.PrintResultMessage);
        }

        foreach (MyMatchGuardianInfo info in GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Values)
        {
            if (info == null)
            {
                continue;
            }

            // An entry whose slot index is 5 or more is logged and skipped, so no model or labels
            // are set for it.
            if (usedIndex.Length <= info.index)
            {
                Debug.LogError(string.Format("usedIndex.Length <= item.index : {0}, {1} ", usedIndex.Length, info.index));
                continue;
            }

            usedIndex[info.index] = true;

            int useIndex = info.index;
            int monsterID = GlobalData.GetGuardianAttributeByGuardianID(info.guardianID).GuardianBaseID;
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[monsterID];

            GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(info.itemUID);

            guardianIcon[useIndex].mainTexture = TG.GetIcon(guardianInfo.monsterAttribute.IconIndex);

            GHUITextureLoader loader = guardianIcon[useIndex].GetComponent<GHUITextureLoader>();
            loader.isActive = false;

            guardianIcon[useIndex].shader = StagePropertie.AlphaTest;

            Level[useIndex].text = string.Format("Lv {0}", guardianInfo.lev);
            LevelBg[useIndex].enabled = true;

            // skillLev 1 shows nothing, and skillLev 3 shows "+2".
            if (guardianInfo.skillLev > 1)
            {
                skillLevel[useIndex].text = string.Format("+{0}", guardianInfo.skillLev - 1);
            }
            else
            {
                skillLevel[useIndex].text = string.Empty;
            }

            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format("name={0}, Lv={1}", monsterAttribute.Name, guardianInfo.lev));
            }

            starGradeBg[useIndex].enabled = true;
            GHGlobal.instance.SetGuardianBoxEtcInfo(faceRectGroup[useIndex], GlobalData.instance.guardianCollectRateAttributeMap[info.guardianID],                                   
                                                starGradeGroup[useIndex], guardianInfo.awakeLev);

            // A model is spawned when the slot is empty or holds a different monsterID; the same
            // monster only replays its idle animation.
            bool isNeedLoadMesh = true;

            if (attackerGuardian[useIndex] != null)
            {
                if (attackerGuardian[useIndex].monsterID != monsterID)
                {
                    isNeedLoadMesh = true;
                }
                else
                {
                    isNeedLoadMesh = false;
                }
            }

            if (isNeedLoadMesh)
            {
                if (attackerGuardian[useIndex] != null)
                {
                    Destroy(attackerGuardian[useIndex].gameObject);
                    // Waits one frame so the old model is gone before the new one loads, since
                    // Unity's Destroy completes at the end of the frame.
                    yield return null;
                }

                // Waits until the monster's asset bundle is ready before RegenMonster spawns it at
                // the slot's spawn point.
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttribute.GuardianName));

                attackerGuardian[useIndex] = MenuMainCastle.RegenMonster(monsterAttribute, spawnPosition[useIndex].position);
            }
            else
            {
                attackerGuardian[useIndex].Play_IdleAnimation();
            }

            // Turns the spawned monster into a static display: no NavMeshAgent or collider, same
            // layer as this panel, and parented to the spawn point.
            if (attackerGuardian[useIndex].GetComponent<NavMeshAgent>() != null)
            {
                Destroy(attackerGuardian[useIndex].GetComponent<NavMeshAgent>());
            }

            NGUITools.SetLayer(attackerGuardian[useIndex].gameObject, gameObject.layer);
            attackerGuardian[useIndex].transform.parent = spawnPosition[useIndex];
            attackerGuardian[useIndex].transform.localPosition = Vector3.zero;
            attackerGuardian[useIndex].GetComponent<Collider>().enabled = false;
            attackerGuardian[useIndex].transform.localScale = new Vector3(50, 50, 50);

            float leagueGuardianScale = 1.0f;
            float decreaseScale;
            // decreaseScale halves viewScale's distance from 1, so a viewScale of 2 gives 1.5 and
            // a base scale of 75, and 0.5 gives 0.75 and 37.5. leagueGuardianScale stays 1 and
            // changes nothing.
            if (attackerGuardian[useIndex].viewScale > 1.0f)
            {
                decreaseScale = ((attackerGuardian[useIndex].viewScale - 1.0f) * 0.5f) + 1.0f;

            }
            else
            {
                decreaseScale = ((1.0f - attackerGuardian[useIndex].viewScale) * 0.5f) + attackerGuardian[useIndex].viewScale;
            }

            attackerGuardian[useIndex].transform.localScale = attackerGuardian[useIndex].transform.localScale * leagueGuardianScale * decreaseScale;

            // Only freshly spawned models are turned, so reused ones do not pile up rotation: slot
            // 0 turns -30°, slot 2 turns 0° and slot 4 turns +30°.
            if (isNeedLoadMesh)
            {
                attackerGuardian[useIndex].transform.Rotate(Vector3.up, -30 + (useIndex * 15), Space.Self);
            }


            #region findenchantinfo
            // Looks up the enchant parameter for this exact guardianID; the badge shows only when
            // one exists with m_PlaceMonsterArena equal to 1.
            GuardianParameter enchantParameter = null;
            enchantParameter = GHGlobal.GuardianParameterList.Find(delegate(GuardianParameter x)
            {
                return x.m_GuardianID == info.guardianID;
            });

            if (enchantParameter != null && enchantParameter.m_PlaceMonsterArena == 1f)
            {
                enchantGroup[useIndex].SetActive(true);
                iTween.PunchPosition(enchantGroup[useIndex], new Vector3(0, 0.1f, 0), 0.5f, false);
                enchantValue[useIndex].text = GHGlobal.instance.GuardianEnchantValue(enchantParameter);
            }
            else
            {
                enchantGroup[useIndex].SetActive(false);
            }
            #endregion
        }

        // The cap is read again because the coroutine may have yielded several frames since the
        // first read.
        leagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
        textCost.text = string.Format("{0} / {1}", sumGuardianCost, leagueCost);
        if (sumGuardianCost > leagueCost)
        {
            textCost.text = string.Format("<color=#ff0000>{0} / {1}</color>", sumGuardianCost, leagueCost);
        }

        // Slots no entry claimed get the empty icon, cleared labels, hidden star grade and face
        // rect, and their model destroyed.
        for(int i=0; i < 5; i++)
        {
            if (!usedIndex[i])
            {
                guardianIcon[i].mainTexture = TG.GetIcon("emptyGuardian");
                guardianIcon[i].shader = StagePropertie.AlphaTest;
                Level[i].text = string.Empty;
                LevelBg[i].enabled = false;

                skillLevel[i].text = string.Empty;

                if (attackerGuardian[i])
                {
                    Destroy(attackerGuardian[i].gameObject);
                }

                starGradeBg[i].enabled = false;

                HideStarGrade(starGradeGroup[i]);
                faceRectGroup[i].gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Expects exactly seven children named StarGradeValue1 to StarGradeValue7 under the group and
    /// deactivates each one.
    /// </summary>
    void HideStarGrade(GameObject _groupObj)
    {
        UISprite[] tempSprites = new UISprite[7];
        for (int i = 0; i < 7; i++)
        {
            tempSprites[i] = _groupObj.transform.FindChild(string.Format("StarGradeValue{0}", i + 1)).GetComponent<UISprite>();
            tempSprites[i].gameObject.SetActive(false);
        }
    }

    void GetButtonTransform_Set()
    {
        StartButton = transform.FindChild("BtnStart").GetComponent<Transform>();

        for (int i = 0; i < 5; i++)
        {
            ChangeButton[i] = transform.FindChild(string.Format("Guardian{0}/BtnChange", i + 1)).GetComponent<Transform>();
        }
    }

    /// <summary>
    /// Button handlers map slot 0 to DefenderBoss and slots 1–4 to DefenderNormal1–4.
    /// OnClickGuardian uses the enum's integer value as the slot index, so the two must match.
    /// </summary>
    void MessageShowGuardianInfo0()
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessageShowGuardianInfo0"); }
        OnClickGuardian(MyGuardianList.ListType.DefenderBoss);
    }

    void MessageShowGuardianInfo1()
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessageShowGuardianInfo1"); }
        OnClickGuardian(MyGuardianList.ListType.DefenderNormal1);
    }

    void MessageShowGuardianInfo2()
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessageShowGuardianInfo2"); }
        OnClickGuardian(MyGuardianList.ListType.DefenderNormal2);
    }

    void MessageShowGuardianInfo3()
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessageShowGuardianInfo3"); }
        OnClickGuardian(MyGuardianList.ListType.DefenderNormal3);
    }

    void MessageShowGuardianInfo4()
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessageShowGuardianInfo4"); }
        OnClickGuardian(MyGuardianList.ListType.DefenderNormal4);
    }

    void OnClickGuardian(MyGuardianList.ListType listType)
    {
        int buttonNumber = (int)listType;
        // A uid of 0 means no lineup entry occupies this slot.
        long uid = GetGuardianUID(buttonNumber);
        if (uid == 0)
        {
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(0, listType);
        }
        else
        {
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(uid, listType);
        }

        // Raises the top menu camera's depth while the guardian list is open.
        GameObject.Find("MenuBtnTopUI/Camera").GetComponent<Camera>().depth = 1;
    }

    /// <summary>
    /// Linear search over the lineup for the entry in the given slot. It returns its itemUID, or 0
    /// when the slot is empty, and the first match in enumeration order if two entries share an
    /// index.
    /// </summary>
    public long GetGuardianUID(int index)
    {
        foreach (KeyValuePair<long, MyMatchGuardianInfo> info in GHGlobal.instance.userInfo.myMatchGuardianInfoMap)
        {
            if (info.Value.index == index)
            {
                return info.Key;
            }
        }

        return 0;
    }

    /// <summary>
    /// Hides this screen and reopens the LeagueInfo screen; it is also the target of the closer
    /// registered in OnEnable.
    /// </summary>
    public void MessageClose()
    {
        gameObject.SetActive(false);
        GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.Init();
    }

    /// <summary>
    /// Checks run in order: the arena feature is on, the lineup is not empty, no guardianID
    /// repeats, and cost is within the cap. The first failure shows a dialog and stops; success
    /// destroys all slot models, hides the screen and requests a match.
    /// </summary>
    IEnumerator MessageStart()
    {
        if (!GHGlobal.instance.MonsterArena)
        {
            MenuBtnUI.ShowMaintainance();
            yield break;
        }

        // Waits three frames after the maintenance check before inspecting the lineup.
        yield return null;
        yield return null;
        yield return null;

        if (GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Count == 0)
        {
            ConfirmUI.ShowOnlyConfirm(null, 
                GetLoc.Get("가디언미배치안내_타이틀"),
                GetLoc.Get("가디언미배치안내_내용"));
            yield break;
        }

        if (SameGuardianCheck())
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_구성오류"), GetLoc.Get("동일가디언배치시_교체문구"));
            yield break;
        }

        if (sumGuardianCost > leagueCost)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_Cost_Shortage"), GetLoc.Get("가디언_코스트부족"));
            yield break;
        }

        for (int i = 0; i < attackerGuardian.Length; i++)
        {
            if (attackerGuardian[i] != null)
            {
                Destroy(attackerGuardian[i].gameObject);
            }
        }

        gameObject.SetActive(false);

        ServerMessage.instance.FindNextMatchPlayer(false,
            MatchGameType.MonsterArenaMatch, Definition.Protocol.CGNETMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER,
            OnFindMatchPlayer);
    }

    /// <summary>
    /// Returns true when two entries with different itemUIDs have the same guardianID. It compares
    /// exact IDs, not guardian groups, and checks every pair.
    /// </summary>
    bool SameGuardianCheck()
    {
        foreach (MyMatchGuardianInfo first in GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Values)
        {
            int firstItemGuardianID = first.guardianID;
            long firstItemUID = first.itemUID;

            foreach (MyMatchGuardianInfo second in GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Values)
            {
                if (firstItemUID == second.itemUID)
                    continue;

                if (firstItemGuardianID == second.guardianID)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Parses the match reply, clears the pending trigger for its command, then loads the matched
    /// player for the monster arena match.
    /// </summary>
    public static void OnFindMatchPlayer(byte[] receiveByte)
    {
        SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER msg = new SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER(receiveByte);
        ServerMessage.instance.RemoveTriggerMessage(msg.cmdCommand);

        GHGlobal.instance.LoadDCMatchPlayer(msg.matchUserInfo, MatchGameType.MonsterArenaMatch);
    }
}
