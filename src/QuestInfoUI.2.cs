/*
 * Holds the widgets for one dungeon quest row and fills them from a DungeonQuestInfo. The two
 * static helpers build text: one from live stage counters, the other from the quest's target
 * value. Init is a coroutine that looks up the reward item, waits for its icon's asset bundle and
 * sets the icon. It then styles the row by clear state, caches the condition text and shows it
 * unless told to hold it back. VisibleOn later writes that cached text, for rows whose Init ran
 * with isON set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class QuestInfoUI
{
	public TextMesh title;
    public UISprite starIcon;
    public UITexture rewardType;
    public GameObject staticText;
    public GameObject rewardedIcon;
    public UILabel rewardCount;

    public MaterialConfig titeMaterial;

    /// <summary>
    /// Cached condition text written by Init and shown again by VisibleOn; it stays empty if Init
    /// stopped early.
    /// </summary>
    private string QuestStr = string.Empty;
    /// <summary>
    /// Builds a bracketed progress note from current stage counters, not from the quest target.
    /// LimitTime shows elapsed seconds since level load, truncated to int. ClearRank,
    /// SurviveGuardian and any other type give an empty string.
    /// </summary>
    public static string GetIngQuestString(DungeonQuestInfo questInfos)
    {
        switch (questInfos.questType)
        {
            case DungeonQuestType.Attacked:
                return string.Format("({0} {1})", GetLoc.Get("현재 피격횟수"), GHStage.playerAttackedNumber);
            case DungeonQuestType.LimitTime:
                return string.Format("({0} : {1})", GetLoc.Get("진행시간"), StringConverter.TimeToString((int)Time.timeSinceLevelLoad));
            case DungeonQuestType.MaxCombo:
                return string.Format("({0} {1})", GetLoc.Get("최대 콤보"), GHStage.MaxComboCount);
            default:
                return "";
        }
    }
    /// <summary>
    /// Fills a localized template with questValue. LimitTime formats questValue as a time and
    /// ClearRank turns it into a rank string. SurviveGuardian uses a fixed localized text with no
    /// argument, and unlisted types give an empty string.
    /// </summary>
    public static string GetQuestString(DungeonQuestInfo questInfos)
    {
        switch (questInfos.questType)
        {
            case DungeonQuestType.Attacked:
                return string.Format(GetLoc.Get("StageInfoUI_최소피격조건"), questInfos.questValue);
            case DungeonQuestType.LimitTime:
                return string.Format(GetLoc.Get("StageInfoUI_제한시간조건"), StringConverter.TimeToString(questInfos.questValue));
            case DungeonQuestType.MaxCombo:
                return string.Format(GetLoc.Get("StageInfoUI_최대콤보조건"), questInfos.questValue);
            case DungeonQuestType.ClearRank:
                return string.Format(GetLoc.Get("StageInfoUI_랭크달성조건"), StringConverter.IntRankToString(questInfos.questValue));
            case DungeonQuestType.SurviveGuardian:
                return string.Format(GetLoc.Get("데려간 가디언 모두 생존"));
            default:
                return "";
        }
    }

    public enum QuestStateType : int
    {
        AlreadyClear = 0,
        CurrentClear,
        NotClear,
    }

    /// <summary>
    /// If the reward item has no attribute entry, the coroutine ends here with the title cleared
    /// and no other widget changed.
    /// </summary>
    public System.Collections.IEnumerator Init(QuestInfoUI.QuestStateType isClear, DungeonQuestInfo questInfos, bool isON = false)
    {
        title.text = string.Empty;
        GlobalData.NormalItemAttribute normalItemAttribute = GlobalData.instance.GetItemAttribute(questInfos.rewardItemID);
		if (normalItemAttribute == null)
			yield break;

        // The icon bundle must be loaded before TG.GetIcon can fetch the texture, so this waits
        // for the load coroutine to finish.
        yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(normalItemAttribute.IconIndex));

        if (rewardType != null)
        {
            rewardType.mainTexture = TG.GetIcon(normalItemAttribute.IconIndex);
            rewardType.shader = StagePropertie.AlphaTest;
        }
        // The reward count label is hidden in every state.
        rewardCount.gameObject.SetActive(false);

        // AlreadyClear shows the rewarded marker, hides the reward icon, lights the star and turns
        // the title white. CurrentClear and NotClear produce the same look: reward icon shown,
        // star off and a tan title colour.
        switch (isClear)
        {
            case QuestInfoUI.QuestStateType.AlreadyClear:
                {
                    rewardedIcon.SetActive(true);
                    rewardedIcon.GetComponent<UITexture>().shader = StagePropertie.AlphaTest;
                    staticText.SetActive(false);
                    rewardType.gameObject.SetActive(false);
                    starIcon.spriteName = "iconClearConditionStarOn";
                    titeMaterial.ChangeFontColor(Color.white);
                }
                break;
            case QuestInfoUI.QuestStateType.CurrentClear:
                {
                    rewardedIcon.SetActive(false);
                    staticText.SetActive(true);
                    rewardType.gameObject.SetActive(true);
                    if (rewardType != null)
                        rewardType.color = new Color32(255, 255, 255, 255);
                    starIcon.spriteName = "iconClearConditionStarOff";
                    titeMaterial.ChangeFontColor(new Color32(200, 174, 138, 255));
                }
                break;
            case QuestInfoUI.QuestStateType.NotClear:
                {
                    rewardedIcon.SetActive(false);
                    staticText.SetActive(true);
                    rewardType.gameObject.SetActive(true);
                    if (rewardType != null)
                        rewardType.color = new Color32(255, 255, 255, 255);
                    starIcon.spriteName = "iconClearConditionStarOff";
                    titeMaterial.ChangeFontColor(new Color32(200, 174, 138, 255));
                }
                break;
        }

        QuestStr = GetQuestString(questInfos);

		// With isON true the title stays empty, and the text appears only when VisibleOn is
		// called.
		if (!isON)
		{
			title.text = QuestStr;
		}

        SelectHelperUIRoot.instance.SetActiveMiniGuardianInfoUI();
    }

    /// <summary>
    /// Rewrites the title from the cache; before Init completes, this writes an empty string.
    /// </summary>
    public void VisibleOn()
    {
        title.text = String.Format("{0}", QuestStr);
    }
}
