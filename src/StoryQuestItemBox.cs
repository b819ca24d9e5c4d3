/*
 * Handles one row of the quest book list: StoryQuestBook clones the template, calls Init with the
 * row index and quest data, then uses Select, GetRewardAnimation, QuestInfo and GroupNumber. Init
 * styles the row as in progress or not, and as open (first quest, previous quest cleared, or in
 * progress) or locked, and a locked row hides its number and reward icon. The reward icon is a
 * separately created object owned by the row; it is replaced on each refresh and destroyed with
 * the row. Clicks go to the book only when the row's number is shown.
 */
using UnityEngine;
using System.Collections;

public class StoryQuestItemBox : MonoBehaviour
{
    public StoryQuestManager.DetailQuestInfo QuestInfo { get; private set; }
    public int GroupNumber { get; private set; }

    private GameObject Proceeding;
    private GameObject QuestNumber;

    private UISprite BoxBG;
    private UISprite DownArrow;

    private UILabel QuestID;
    private UILabel QuestContents;
    private Transform RewardIconParent;
    private SimpleItemBox_General RewardIconBox;

    private bool isFindComponentAndCasing = false;

    /// <summary>
    /// Stops the reward animation if the row is hidden partway through it.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    void OnDestroy()
    {
        StopAllCoroutines();

        // The icon box is a separate object created through the factory, so it is destroyed
        // explicitly along with the row.
        if(RewardIconBox != null)
        {
            Destroy(RewardIconBox.gameObject);
            RewardIconBox = null;
        }
    }

    /// <summary>
    /// The child lookups run only once per row; Init calls this before it touches any widget.
    /// </summary>
    private void FindComponentAndCasing()
    {
        if (!isFindComponentAndCasing)
        {
            Proceeding = transform.Find("Proceeding").gameObject;
            QuestNumber = transform.Find("QuestNumber").gameObject;

            BoxBG = transform.Find("BG").GetComponent<UISprite>();
            DownArrow = transform.Find("DownArrow").GetComponent<UISprite>();
            QuestID = transform.Find("QuestNumber/lblQuestNumber").GetComponent<UILabel>();
            QuestContents = transform.Find("QuestContents/lblContents").GetComponent<UILabel>();
            RewardIconParent = transform.Find("QuestContents/RewardIconParent");
            isFindComponentAndCasing = true;
        }
    }

    public void Init(bool _isProcessing, bool _isLastQuest, int _groupNumber, StoryQuestManager.DetailQuestInfo _questInfo)
    {
        QuestInfo = _questInfo;
        GroupNumber = _groupNumber;

        FindComponentAndCasing();

        // Rows are numbered from 1: group number 0 shows "1".
        QuestID.text = (_groupNumber + 1).ToString();
        QuestContents.text = GetLoc.Get(_questInfo.Info.Name);

        if (_isProcessing)
        {
            QuestID.alpha = 1f;
            BoxBG.spriteName = "EpicBook_QuestOn";
            QuestContents.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            QuestID.alpha = 0.6f;
            BoxBG.spriteName = "EpicBook_QuestOff";
            QuestContents.color = new Color(0f, 0f, 0f, 0.6f);
        }
        DownArrow.gameObject.SetActive(!_isLastQuest);

        StoryQuestManager.DetailQuestInfo prevQuest = _questInfo.GetPrevQuestData();
        // A quest with no previous quest always counts as open; otherwise the previous quest must
        // be cleared.
        bool isProgressQuest = prevQuest == null ? true : prevQuest.IsQuestClear();
        bool isGetReward = _questInfo.isReward;

        // 완료가 끝났다면 or 마지막 이었다면
        if (isProgressQuest || _isProcessing)
        {
            // Open rows show their number and reward icon with left-aligned text; locked rows
            // replace the text with a no-progress message, centre it and dim the background.
            QuestNumber.SetActive(true);
            RewardIconParent.gameObject.SetActive(true);

            QuestContents.lineWidth = 220;
            QuestContents.pivot = UIWidget.Pivot.Left;
            QuestContents.transform.localPosition = Vector3.zero;
            DownArrow.alpha = 1;
            RefreshRewardIcon(isGetReward);
        }
        else
        {
            QuestNumber.SetActive(false);
            RewardIconParent.gameObject.SetActive(false);

            QuestContents.lineWidth = 0;
            QuestContents.pivot = UIWidget.Pivot.Center;
            QuestContents.text = GetLoc.Get("_Story_Quest_NoProgress");
            QuestContents.transform.localPosition = new Vector3(110, 0, 0);
            DownArrow.alpha = 0.6f;
            BoxBG.color = new Color(0.25f, 0.15f, 0.07f, 0.6f);
        }

        // Every row starts unhighlighted; the book highlights the focused row afterwards through
        // RefreshQuestInfo.
        Select(false);
    }

    // 보상 받기전에는 아이템 정보가 나오고, 보상 받기후는 도장으로 변경
    public void RefreshRewardIcon(bool _isGetReward)
    {
        // The old icon is destroyed first, so each row holds at most one reward icon box at a
        // time.
        if (RewardIconBox != null)
        {
            Destroy(RewardIconBox.gameObject);
            RewardIconBox = null;
        }
            
        if (_isGetReward)
        {
            // A rewarded quest shows a stamp at 0.7 scale in place of the reward item, which
            // otherwise shows at 0.5 scale.
            RewardIconBox = BoxFctoryManager.instance.CreateSimpleCustomItemBox_General(new Boxinterface.BoxBasicInfo(0), RewardIconParent, "icon_Stamp", null);
            RewardIconBox.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        }
        else
        {
            Boxinterface.BoxBasicInfo info = new Boxinterface.BoxBasicInfo(0);
            info.nType = QuestInfo.Info.RewardType;
            info.ItemCID = QuestInfo.Info.RewardID;
            info.nCount = QuestInfo.Info.RewardAdditionalInfo;

            RewardIconBox = BoxFctoryManager.instance.CreateSimpleItemBox_General(info, RewardIconParent);
            RewardIconBox.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        }
    }

    /// <summary>
    /// Swaps in the stamp and shrinks it from scale 2 to 0.7 over about 0.25 seconds, since tick
    /// grows four times faster than real time; at tick 0.5 the scale is 1.35.
    /// </summary>
    public IEnumerator GetRewardAnimation()
    {
        RefreshRewardIcon(true);

        Vector3 originScale = new Vector3(2, 2, 1);
        Vector3 targetScale = new Vector3(0.7f, 0.7f, 1);

        float tick = 0f;

        while (tick < 1f)
        {
            tick += Time.deltaTime * 4f;
            RewardIconBox.transform.localScale = Vector3.Lerp(originScale, targetScale, tick);
            yield return null;
        }

        RewardIconBox.transform.localScale = targetScale;
    }

    public void Select(bool _isSelect)
    {
        Proceeding.SetActive(_isSelect);
    }

    void OnClick()
    {
        // Only rows whose number is visible forward the click, so clicks on locked rows do
        // nothing.
        if (QuestNumber.gameObject.activeInHierarchy)
        {
            GHSingleton<StoryQuestBook, StoryQuestBookAttribute>.instance.QuestItemClick(this);
        }
    }
}
