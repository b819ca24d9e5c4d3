/*
 * Fills one reward row with one of four layouts: a rank reward, a play reward, a weekly
 * percentage-rank reward, or a text-only arena row. Each entry method activates the row, writes
 * its text, and, except for the arena row, sets the count and starts an icon texture load. The
 * texture load is a coroutine run on BundleManager.instance, so the icon appears later than the
 * text. InitPlayReward and ArenaRewardShow hide the title box and move elements, and none of the
 * other methods put them back, so a reused row keeps that layout.
 */
using UnityEngine;

#region using System.Collections.Generic;
#endregion

public class InfiniteWarRewardViewItem : MonoBehaviour
{	
	public TextMesh titleText;
	public GameObject titleBox;
	public TextMesh explanationText;

	public UILabel rewardCount = null;
	
	public UITexture  rewardIcon;

	private UISprite Bg;
	
	public void InitRankReward(string titleString, int nBeforeRanking, string rewardIconName, int rewardCount)
	{
		gameObject.SetActive(true);

		// A nonzero nBeforeRanking selects the range formats, which take nBeforeRanking as {0} and
		// titleString as {1}. Zero selects the single-rank formats, which take only titleString.
		if(nBeforeRanking != 0)
		{
			titleText.text = string.Format(GetLoc.Get("_RankText2"), nBeforeRanking, titleString);
			explanationText.text = string.Format(GetLoc.Get("InfiniteWarRewardViewItem_explanation"), nBeforeRanking, titleString);
		}
		else
		{
			titleText.text = string.Format(GetLoc.Get("_RankText"), titleString);
			explanationText.text = string.Format(GetLoc.Get("InfiniteWarRewardViewItem_explanation2"), titleString);
		}

		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(rewardIcon, rewardIconName, StagePropertie.AlphaTest, false));
		// The prefix "this." is required because the int parameter has the same name as the label
		// field.
		this.rewardCount.text = rewardCount.ToString();
	}

	public void InitPlayReward(string explanationString, string rewardIconName, int rewardCount)
	{
		gameObject.SetActive(true);
		titleBox.SetActive(false);
		// The title box is hidden here, so the explanation text and icon are moved to fixed
		// offsets that fill the row.
		explanationText.transform.localPosition = new Vector3(-240, 0, -50);
		explanationText.text = explanationString;

		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(rewardIcon, rewardIconName, StagePropertie.AlphaTest, false));
		rewardIcon.transform.localPosition = new Vector3(165, rewardIcon.transform.localPosition.y, rewardIcon.transform.localPosition.z);
		this.rewardCount.text = rewardCount.ToString();
	}

	public void InitRankWeekReward(string titleString, string beforepercent, string rewardIconName, REWARD_OBJECT rewardObject)
	{
		gameObject.SetActive(true);

		// The title joins the two bounds with a wave dash and a percent sign. For example, "10"
		// and "20" become "10～20%".
		titleText.text = string.Format("{0}～{1}{2}", beforepercent, titleString, "%");
		explanationText.text = string.Format("{0}～{1}{2}", beforepercent, titleString, GetLoc.Get("_%달성보상"));

		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(rewardIcon, rewardIconName, StagePropertie.AlphaTest, false));
		// The count here comes from rewardObject.nAdditionalInfo rather than from a separate
		// parameter.
		rewardCount.text = rewardObject.nAdditionalInfo.ToString() ;
	}

	public void ArenaRewardShow(string explanationString)
	{      
		// Bg is looked up by child name on each call, so the row needs a child named "Bg" that has
		// a UISprite.
		Bg = transform.FindChild("Bg").GetComponent<UISprite>();

		Bg.transform.localScale = new Vector3(510,58,0);
		Bg.spriteName ="boxAB";
		Bg.color = new Color(0.996f,0.996f,0.996f,0.588f);

		gameObject.SetActive(true);
		titleBox.SetActive(false);

		explanationText.fontSize = 26;
		explanationText.anchor = TextAnchor.MiddleCenter;

		explanationText.transform.localPosition = new Vector3(0, 0, -50);
		explanationText.text = explanationString;		
		// Only the icon is hidden. The rewardCount label keeps whatever it held before.
		rewardIcon.gameObject.SetActive(false);
	}
	
	void Destroy()
	{
		GHGlobal.Release(rewardIcon);
	}
}
