/*
 * Fills one league reward row from the arena grade table for the given index, then shows it. A
 * reward name is first derived from the grade's reward type, and then one of four styles is
 * applied by state. The Active row is highlighted and gets the selection effect, cleared grades
 * are muted, the next grade shows its details in dim colors, and later grades hide the title,
 * points and medals behind question marks. The row object is activated only at the end, after all
 * its text is set.
 */
using UnityEngine;

public class LeagueRewardViewItem : MonoBehaviour {

    public TextMesh title;
    public TextMesh promotionReward;
    public TextMesh point;                 //얻는 리그점수
    public UILabel winReward;               // 승리보상 갯수
    public UISprite winRewardSprite;        // 승리보상 아이콘
    public TextMesh winRewardText;          // 승리보상 텍스트
    public UISprite backGround;

	/// <summary>
	/// Selection highlight, shown only on the Active row.
	/// </summary>
	public GameObject selectEfeect;     

	public void InitLeagueReward(int index, LeagueRewardView.RewardItemState state)
    {
        string rewardName = string.Empty;
        int monsterAttributesID = 0;

		// Turned off first, so a row keeps the effect only when its state is Active.
		selectEfeect.SetActive(false);

        // Item rewards take their name from the item table, looked up by ItemID.
        if (GlobalData.instance.monsterArenaMap[index].CashType == REWARD_TYPE.eREWARD_ITEM)
        {
            rewardName = GlobalData.instance.itemAttributesMap[GlobalData.instance.monsterArenaMap[index].ItemID].Name;
        }
        else if (GlobalData.instance.monsterArenaMap[index].CashType == REWARD_TYPE.eREWARD_GUARDIAN)
        {
            // Guardian rewards resolve ItemID to a guardian, then use that guardian's base ID to
            // read the monster name.
            monsterAttributesID = GlobalData.GetGuardianAttributeByGuardianID(GlobalData.instance.monsterArenaMap[index].ItemID).GuardianBaseID;
            rewardName = GlobalData.instance.monsterAttributeMap[monsterAttributesID].Name;
        }
        else if (GlobalData.instance.monsterArenaMap[index].CashType == REWARD_TYPE.eREWARD_CRYSTAL)
        {
            // For crystals, ItemID is used as the amount, so an ItemID of 50 becomes 50 followed
            // by the localized crystal label. Any other reward type leaves the name empty.
            rewardName = string.Format("{0}{1}", GlobalData.instance.monsterArenaMap[index].ItemID, GetLoc.Get("크리스탈"));
        }

        switch (state)
        {
            case LeagueRewardView.RewardItemState.Active:
                title.text = string.Format("<color=#ffffff>{0}</color>", GetLoc.Get(GlobalData.instance.monsterArenaMap[index].Title));

                backGround.color = new Color32(255, 153, 0, 255);
                // The promotion label and the receive label appear only when a reward name was
                // found; otherwise both slots are empty strings.
                promotionReward.text = string.Format("<color=#ae9f84>{0}</color> <color=#00ccff>{1}</color>", (!string.IsNullOrEmpty(rewardName) == true ? GetLoc.Get("승급보상") : string.Empty), (!string.IsNullOrEmpty(rewardName) == true ?  string.Format("{0}",GetLoc.Get("수령")) :  string.Empty));
                // The n0 format adds group separators and drops decimals, so 12500 points show as
                // "12,500 P" under an English culture.
                point.text = string.Format("<color=#78ff00>{0:n0} P</color>", GlobalData.instance.monsterArenaMap[index].Point);
                winReward.text = string.Format("{0}", GlobalData.instance.monsterArenaMap[index].RewardMedal);

                winRewardSprite.color = Color.white;
                winRewardText.text = string.Format("<color=#ae9f84>{0}</color>", GetLoc.Get("승리보상"));

				selectEfeect.SetActive(true);
                break;
            case LeagueRewardView.RewardItemState.UnLock:
                title.text = string.Format("<color=#7a6a58>{0}</color>",GetLoc.Get(GlobalData.instance.monsterArenaMap[index].Title));

                backGround.color = new Color32(150, 112, 67, 255);
                promotionReward.text = string.Format("<color=#7a6a58>{0}</color> <color=#1d7c8d>{1}</color>", (!string.IsNullOrEmpty(rewardName) == true ? GetLoc.Get("승급보상") : string.Empty), (!string.IsNullOrEmpty(rewardName) == true ?  string.Format("{0}",GetLoc.Get("수령")) :  string.Empty));
                point.text = string.Format("<color=#38711f>{0:n0} P</color>", GlobalData.instance.monsterArenaMap[index].Point);
                winReward.text = string.Format("{0}", GlobalData.instance.monsterArenaMap[index].RewardMedal);

                // Muted rows tint both the medal count and its icon with UIColor.tr20, while the
                // Active style sets only the icon to white.
                winReward.color = UIColor.tr20;
                winRewardSprite.color = UIColor.tr20;
                winRewardText.text = string.Format("<color=#635340>{0}</color>", GetLoc.Get("승리보상"));
                break;
            case LeagueRewardView.RewardItemState.Lock:
                // Grades two or more above the player's reveal nothing: the title, reward, points
                // and medal count all read as question marks.
                title.text = string.Format("<color=#848382>????</color>");

                backGround.color = new Color32(82, 76, 69, 255);
                promotionReward.text = string.Format("<color=#5b5344>{0}</color> <color=#847802>???</color>", GetLoc.Get("승급보상"));
                point.text = string.Format("<color=#408202>??? P</color>");
                winReward.text = "???";

                winReward.color = UIColor.tr20;
                winReward.color = UIColor.tr20;
                winRewardSprite.color = UIColor.tr20;
                winRewardText.text = string.Format("<color=#5b5344>{0}</color>", GetLoc.Get("승리보상"));
                break;
            case LeagueRewardView.RewardItemState.LockB:
                title.text = string.Format("<color=#848382>{0}</color>", GetLoc.Get(GlobalData.instance.monsterArenaMap[index].Title));

                backGround.color = new Color32(82, 76, 69, 255);
                // The grade right after the player's shows its reward name, passed through
                // localization, along with its points and medals, in the locked colors.
                promotionReward.text = string.Format("<color=#5b5344>{0}</color> <color=#847802>{1}</color>", GetLoc.Get("승급보상"), GetLoc.Get(rewardName));
                point.text = string.Format("<color=#408202>{0:n0} P</color>", GlobalData.instance.monsterArenaMap[index].Point);
                winReward.text = string.Format("{0}", GlobalData.instance.monsterArenaMap[index].RewardMedal);

                winReward.color = UIColor.tr20;
                winReward.color = UIColor.tr20;
                winRewardSprite.color = UIColor.tr20;
                winRewardText.text = string.Format("<color=#5b5344>{0}</color>", GetLoc.Get("승리보상"));
                break;
            // None of the four defined states reach this branch; it only logs, and only when debug
            // logging is on.
            default:
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log("Error! Check State Type"); 
                }
                break;

        }

        gameObject.SetActive (true);
    }
}
