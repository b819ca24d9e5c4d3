/*
 * Shows a popup for a received reward, either one item or a group of items, and plays a staged
 * reveal animation. Both ShowUI overloads resolve child objects once and replace any item boxes
 * made earlier. They then hide every part with AnimReady, position the panel with SettingUICenter
 * and restart the RewardAnimation coroutine, which shows the parts step by step and clears
 * IsAnimating at the end. The group overload first merges duplicate rewards; if group metadata is
 * not loaded yet, it requests it and redraws in the callback. Clear refuses while the animation
 * runs and otherwise destroys the boxes it created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectRewardInfoUI : BasicMainUI<EffectRewardInfoUI, EffectRewardInfoUIAttribute>
{
    public EffectRewardInfoUI() { }

    /// <summary>
    /// Caps how many group entries get a slot, a box and an animated reveal. Both slot arrays are
    /// sized by it, and the lookup expects children Item0 to Item4 under GroupItemList.
    /// </summary>
    private const int MaxItemCount = 5;
    private Transform UI;
    private Transform IconParent;
    private GameObject IconEffect;
    private UISprite ContentsBG;
    private UILabel RewardName;
    private UILabel RewardTip;


    private bool isFindComponentAndCasing;
    /// <summary>
    /// Resolves every child reference by a path relative to this object and fills the GroupItemList
    /// slots. The flag makes the lookups run only on the first show, so later ShowUI calls reuse
    /// the cached references.
    /// </summary>
    private void FindComponentAndCasing()
    {
        if(false == isFindComponentAndCasing)
        {
            UI = transform.Find("UI");
            IconParent = transform.Find("UI/Icon/IconParent");
            IconEffect = transform.Find("UI/Icon/IconEffect").gameObject;
            ContentsBG = transform.Find("UI/Contents/BG").GetComponent<UISprite>();
            RewardName = transform.Find("UI/Contents/lblContents").GetComponent<UILabel>();
            RewardTip = transform.Find("UI/Contents/lblTip").GetComponent<UILabel>();

            for(int i = 0; i < MaxItemCount; i++)
            {
                GroupItemList[i] = transform.Find(string.Format("UI/Contents/GroupItemList/Item{0}", i));
            }

            isFindComponentAndCasing = true;
        }
    }

    #region Single Reward
    /// <summary>
    /// The large icon box. Each show destroys the previous one before creating the next, and Clear
    /// destroys it and sets it to null.
    /// </summary>
    private SimpleItemBox_General MainItemBox;
    // 일반 아이템 보상
    public void ShowUI(REWARD_OBJECT_SERVER _rewardInfo, int _count = 1)
    {
        UIOpen(OPTION.UICloser);
        FindComponentAndCasing();
        if (null != MainItemBox)
        {
            Destroy(MainItemBox.gameObject);
        }

        MainItemBox = BoxFctoryManager.instance.CreateSimpleItemBox_General
        (
            new Boxinterface.BoxBasicInfo(new REWARD_OBJECT(_rewardInfo), null, null), IconParent
        );

        RewardName.text = MainItemBox.m_ItemName;

        // A count of 0 or 1 leaves the box's count as it was created. The group path passes 0 here
        // when nothing was merged.
        if (1 < _count)
            MainItemBox.SetCount(_count);

        // AnimReady touches the cached references, so it has to come after FindComponentAndCasing.
        // The coroutine then reveals the parts it hid.
        AnimReady();
        SettingUICenter(1);
        // Stopping by name first cancels a run still in progress from an earlier show, so that run
        // does not keep driving the same transforms.
        StopCoroutine("RewardAnimation");
        StartCoroutine("RewardAnimation", 1);
    }
    #endregion Single Reward

    #region Group Reward

    /// <summary>
    /// One box per group slot, parented under the matching GroupItemList transform.
    /// </summary>
    private SimpleItemBox_General[] GroupItemBoxList = new SimpleItemBox_General[MaxItemCount];
    // 그룹 아이템 보상
    public void ShowUI(int _groupItemID, List<REWARD_OBJECT_SERVER> _rewardList)
    {
        List<int> deleteList = new List<int>();
        var originalRewardList = new List<REWARD_OBJECT_SERVER>(_rewardList);
        var mergedCounts = new Dictionary<int, int>();

        // Collects each cid of an nType 5 reward whose cid occurs more than once in the list,
        // adding each such cid only once.
        for (int i = 0; i < _rewardList.Count; ++i)
        {
            if (_rewardList[i].nType != 5)
                continue;

            var rewardList = _rewardList.FindAll(p => p.cid == _rewardList[i].cid);
            if (null == rewardList || rewardList.Count <= 1)
                continue;

            if (deleteList.FindIndex(p => p == _rewardList[i].cid) >= 0)
                continue;

            deleteList.Add(_rewardList[i].cid);
        }

        int rewardCount = 0;
        // For each collected cid, keeps the first matching entry, removes every entry with that
        // cid from the caller's list and appends the kept one at the end, recording how many were
        // folded into it. Example: [A cid 7, B cid 9, A cid 7] becomes [B, A], with
        // mergedCounts[7] = 2 and rewardCount = 2.
        for (int i = 0; i < deleteList.Count; ++i)
        {
            var findData = _rewardList.Find(p => p.cid == deleteList[i]);
            int removedCount = _rewardList.RemoveAll(p => p.cid == deleteList[i]);
            rewardCount += removedCount;
            mergedCounts[deleteList[i]] = removedCount;
            _rewardList.Add(findData);
        }

        // 그룹 아이템이지만, 개수가 하나 일 경우 Single UI 띄우기
        if (1 >= _rewardList.Count)
        {            
            // rewardCount sums the removed entries over every merged cid. With one entry left, it
            // is that entry's count, or 0 if nothing was merged, which the single overload
            // ignores.
            ShowUI(_rewardList[0], rewardCount);
            return;
        }

        // 그룹 아이템
        var rewardData = GroupItemDataManager.instance.GetRewardList(_groupItemID);
        // Missing or empty group metadata stops here without opening the UI. The redraw happens
        // once the request's callback runs.
        if (null == rewardData || 1 > rewardData.Count)
        {
            // 그룹 데이터가 없을 경우 요청 후 다시 출력
            var itemList = new List<int>();
            itemList.Add(_groupItemID);
            // The callback calls this method again with the list as it was before merging, so the
            // merge runs again and the counts are rebuilt on that pass.
            GroupItemDataManager.instance.SendGetGroupItemInfo(itemList, 1, (none) => { ShowUI(_groupItemID, originalRewardList); });

            return;
        }

        UIOpen(OPTION.UICloser);
        FindComponentAndCasing();
        if (null != MainItemBox)
        {
            Destroy(MainItemBox.gameObject);
        }

        // 그룹 아이템 -> 그룹 이미지(단일 아이템이 아님)
        MainItemBox = BoxFctoryManager.instance.CreateSimpleCustomItemBox_General
        (
            new Boxinterface.BoxBasicInfo(null, null, false, false, true), IconParent, rewardData[0].IconIndex, null
        );

        // The header shows the group's localized name, and the icon comes from the first metadata
        // row rather than from any single reward.
        RewardName.text = GetLoc.Get(rewardData[0].LocalizeKey);

        // 그룹 리워드 목록 생성
        for(int i = 0; i < _rewardList.Count && i < MaxItemCount; i++)
        {
            // A slot reused from an earlier show has its old box destroyed before a new one is
            // created in it.
            if (null != GroupItemBoxList[i])
            {
                Destroy(GroupItemBoxList[i].gameObject);                
            }

            GroupItemBoxList[i] = BoxFctoryManager.instance.CreateSimpleItemBox_General
            (
                new Boxinterface.BoxBasicInfo(new REWARD_OBJECT(_rewardList[i]), null, null, false, false, true), GroupItemList[i]
            );

            // Halves the box so it fits the row.
            GroupItemBoxList[i].transform.localScale = new Vector3(0.5f, 0.5f, 1);
            // mergedCounts holds only the cids merged above, so other entries keep the count their
            // box was created with.
            int mergedCount;
            if (mergedCounts.TryGetValue(_rewardList[i].cid, out mergedCount) && 1 < mergedCount)
                GroupItemBoxList[i].SetCount(mergedCount);
            // Fills the Name label that sits inside the slot.
            GroupItemList[i].transform.Find("Name").GetComponent<UILabel>().text = GroupItemBoxList[i].m_ItemName;
        }

        AnimReady();
        // Positioning uses the full entry count, while the animation clamps it to MaxItemCount.
        SettingUICenter(_rewardList.Count);
        StopCoroutine("RewardAnimation");
        StartCoroutine("RewardAnimation", _rewardList.Count);
    }

    #endregion Group Reward

    // UI 중앙에 두기(크기에 따라 가변적)
    private void SettingUICenter(int _itemCount)
    {
        // Keeps the panel at y -30 for up to three entries. Beyond that it starts from -70 and
        // adds 60 per entry past three: 4 entries give -10 and 5 give 50.
        if (3 >= _itemCount)
            UI.localPosition = new Vector3(0, -30, 0);
        else
            UI.localPosition = new Vector3(0, -70 + ((_itemCount - 3) * 60), 0);
    }

    #region Reward Animation

    private Transform[] GroupItemList = new Transform[MaxItemCount];
    /// <summary>
    /// Starts true and is cleared only when RewardAnimation reaches its end. Clear checks it to
    /// refuse closing mid-animation.
    /// </summary>
    private bool IsAnimating = true; // 연출 여부

    /// <summary>
    /// Hides every part, including all five slots, so the coroutine can reveal them in order.
    /// </summary>
    private void AnimReady()
    {
        IconParent.gameObject.SetActive(false);
        IconEffect.gameObject.SetActive(false);
        ContentsBG.gameObject.SetActive(false);
        RewardName.gameObject.SetActive(false);
        RewardTip.gameObject.SetActive(false);

        for (int i = 0; i < GroupItemList.Length; i++)
        {
            GroupItemList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Plays in stages, each driven by tick growing from 0 until it passes 1. The main box shrinks
    /// from 3x to 1x in about 0.25 seconds, the background widens from 256 to 400 in about 0.5
    /// seconds, then the name settles from 32 to 28.
    /// </summary>
    private IEnumerator RewardAnimation(int _itemCount)
    {
        float tick = 0;
        Vector3 originVector = Vector3.zero;
        Vector3 targetVector = Vector3.zero;

        // Clamps so slot indexing stays within the five slots.
        if (_itemCount > MaxItemCount)
            _itemCount = MaxItemCount;

        IconParent.gameObject.SetActive(true);

        MainItemBox.transform.localScale = new Vector3(3, 3, 1);
        originVector = MainItemBox.transform.localScale;
        targetVector = new Vector3(1, 1, 1);

        while (1 >= tick)
        {
            tick += Time.deltaTime * 4;
            MainItemBox.transform.localScale = Vector3.Lerp(originVector, targetVector, tick);
            yield return null;
        }

        IconEffect.gameObject.SetActive(true);

        MainItemBox.transform.localScale = targetVector;

        ContentsBG.gameObject.SetActive(true);
        ContentsBG.transform.localScale = new Vector3(256, 110, 1);
        tick = 0;
        originVector = ContentsBG.transform.localScale;
        targetVector = new Vector3(400, 110, 1);

        while (1 >= tick)
        {
            tick += Time.deltaTime * 2;
            ContentsBG.transform.localScale = Vector3.Lerp(originVector, targetVector, tick);
            yield return null;
        }

        ContentsBG.transform.localScale = targetVector;

        RewardName.gameObject.SetActive(true);

        RewardName.transform.localScale = new Vector3(32, 32, 1);
        tick = 0;
        targetVector = new Vector3(28, 28, 1);

        while (1 >= tick)
        {
            tick += Time.deltaTime * 2;
            // Lerping from the current scale instead of a fixed start makes each frame's step
            // smaller, easing the name out toward 28.
            RewardName.transform.localScale = Vector3.Lerp(RewardName.transform.localScale, targetVector, tick);
            yield return null;
        }

        RewardName.transform.localScale = targetVector;

        // An _itemCount of 1 or less comes from the single overload, so only the tip is shown
        // under the fixed-height background.
        if (1 >= _itemCount) // 그룹 아이템이 아닐 경우
        {
            RewardTip.gameObject.SetActive(true);
            RewardTip.transform.localPosition = new Vector3(0, -75, RewardTip.transform.localPosition.z);
            IsAnimating = false;
            yield break;
        }

        // 그룹
        float itemMinWaitTick = 1f / _itemCount;
        tick = 0;
        originVector = ContentsBG.transform.localScale;
        targetVector = new Vector3(400, (_itemCount - 1) * 60 + 160, 1);

        while (1 >= tick)
        {
            tick += Time.deltaTime;
            ContentsBG.transform.localScale = Vector3.Lerp(originVector, targetVector, tick);

            if(tick > itemMinWaitTick * 1 && _itemCount >= 1)
            {
                GroupItemList[0].gameObject.SetActive(true);
            }

            if (tick > itemMinWaitTick * 2 && _itemCount >= 2)
            {
                GroupItemList[1].gameObject.SetActive(true);
            }

            if (tick > itemMinWaitTick * 3 && _itemCount >= 3)
            {
                GroupItemList[2].gameObject.SetActive(true);
            }

            if (tick > itemMinWaitTick * 4 && _itemCount >= 4)
            {
                GroupItemList[3].gameObject.SetActive(true);
            }

            if (tick > itemMinWaitTick * 5 && _itemCount >= 5)
            {
                GroupItemList[4].gameObject.SetActive(true);
            }

            yield return null;
        }

        // Turns on every slot after the loop, in case the last threshold was not crossed inside
        // it.
        for (int i = 0; i < _itemCount; i++)
        {
            GroupItemList[i].gameObject.SetActive(true);
        }

        // tick is above 1 here and Vector3.Lerp clamps its factor, so this snaps the background to
        // targetVector.
        ContentsBG.transform.localScale = Vector3.Lerp(ContentsBG.transform.localScale, targetVector, tick);

        yield return new WaitForSeconds(0.25f);

        RewardTip.gameObject.SetActive(true);
        // Places the tip below the last row: 3 entries put it at y -245.
        RewardTip.transform.localPosition = new Vector3(0, -((_itemCount-1) * 60 + 125), RewardTip.transform.localPosition.z);
        IsAnimating = false;
    }
    #endregion Reward Animation

    #region System
    /// <summary>
    /// Returns false and changes nothing while the animation runs. Otherwise it stops coroutines,
    /// destroys the main and slot boxes, and resets IsAnimating to true for the next show.
    /// </summary>
    protected override bool Clear()
    {
        if (IsAnimating)
            return false;

        StopAllCoroutines();
        Destroy(MainItemBox.gameObject);

        for (int i = 0; i < GroupItemBoxList.Length; i++)
        {
            if(null != GroupItemBoxList[i])
                Destroy(GroupItemBoxList[i].gameObject);
        }

        MainItemBox = null;
        IsAnimating = true;
        return true;
    }
    #endregion System
}
