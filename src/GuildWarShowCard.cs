/*
 * Runs the guild war card reveal for the enemy's current card. Init caches the prefab's children,
 * resets the three card backs to their start pose, loads the card into the list box and starts the
 * AnimCard coroutine. The coroutine fades in the background, plays a start clip chosen by card
 * count, moves the revealed card over a randomly picked back, then flips that back and the card in
 * turn. Callers poll GetIsEndShowCard to learn when the sequence is done. Closefn releases the
 * card texture and hides the object once per Init.
 */
using UnityEngine;

using System.Collections;

public class GuildWarShowCard : MonoBehaviour
{
    private const int nLastIndex = 3;

    public static GuildWarShowCard instance;

    private GameObject groupObject;
    private GuildWarCardListBox m_ListBox;
    private Animation backColorAnimation;
    private Animation startAnimation;
    private Quaternion originQuat;

    private bool isOnShowCard;
    private bool isEndShowCard;

    /// <summary>
    /// Slots 0 to 2 hold the three card backs; slot 3 holds the animation on the revealed card
    /// item, which plays after the chosen back.
    /// </summary>
    private Animation[] cardback = new Animation[4];
    private int maxCardCount = 3;

    public void InitInstance()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public bool GetIsOnShowCard()
    {
        return isOnShowCard;
    }

    public bool GetIsEndShowCard()
    {
        return isEndShowCard;
    }

    /// <summary>
    /// Every field AnimCard uses is assigned here, so Init must run before the coroutine starts; it
    /// also sets isOnShowCard, which Closefn needs before it will act.
    /// </summary>
    private void SettingPrefab()
    {
        groupObject = this.transform.FindChild("GroupObject").gameObject;
        startAnimation = this.transform.FindChild("GroupObject").GetComponent<Animation>();
        backColorAnimation = this.transform.FindChild("GroupObject/BgBlack").GetComponent<Animation>();

        cardback[0] = this.transform.FindChild("GroupObject/cardback1").GetComponent<Animation>();
        cardback[1] = this.transform.FindChild("GroupObject/cardback2").GetComponent<Animation>();
        cardback[2] = this.transform.FindChild("GroupObject/cardback3").GetComponent<Animation>();
        cardback[3] = this.transform.FindChild("GroupObject/GuildWarCardItem").GetComponent<Animation>();

        m_ListBox = this.transform.FindChild("GroupObject/GuildWarCardItem").GetComponent<GuildWarCardListBox>();
        originQuat = this.transform.FindChild("GroupObject/SaveRotation").localRotation;

        groupObject.SetActive(false);

        // The backs sit at x = -250, 0 and 250; the chosen back's x is later copied to the list
        // box so the card lands over it.
        cardback[0].transform.localPosition = new Vector3(-250f, -900f, -20f);
        cardback[1].transform.localPosition = new Vector3(0f, -900f, -20f);
        cardback[2].transform.localPosition = new Vector3(250f, -900f, -20f);

        // The list box returns to the rotation stored on SaveRotation and the backs to identity,
        // so each Init starts from the same pose.
        m_ListBox.transform.localRotation = originQuat;
        cardback[0].transform.localRotation = Quaternion.identity;
        cardback[1].transform.localRotation = Quaternion.identity;
        cardback[2].transform.localRotation = Quaternion.identity;

        isOnShowCard = true;
    }

    public void Init()
    {
        isEndShowCard = false;
        maxCardCount = 3;

        SettingPrefab();

        m_ListBox.Init(GuildWarManager.instance.GetGuildWarCardAttributeFromID(GuildWarManager.instance._enemyCurrentCard.CardID));
        this.gameObject.SetActive(true);

        if (maxCardCount <= 0)
        {
            Debug.LogWarning("GuildWar_MaxCard == 0");
            return;
        }

        // The int overload of Random.Range excludes the maximum, so with maxCardCount 3 the index
        // is 0, 1 or 2 and never the slot-3 card item.
        int cardIndex = Random.Range(0, maxCardCount);
        StartCoroutine(AnimCard(cardIndex));
    }

    private IEnumerator AnimCard(int _num)
    {
        // Full timing: 3 s, background fade, 1 s, start clip, 1 s, back flip, card flip, 1 s, then
        // a fixed 2 s after the down clip starts before the end flag is set.
        yield return new WaitForSeconds(3f);

        groupObject.SetActive(true);
        backColorAnimation.Play();
        while (backColorAnimation.isPlaying)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        // Only counts 1, 2 and 3 choose a clip; with any other count nothing plays and the loop
        // below exits at once.
        switch (maxCardCount)
        {
            case 1:
                startAnimation.Play("ShowCardStartOneCard");
                break;
            case 2:
                startAnimation.Play("ShowCardStartTwoCard");
                break;
            case 3:
                startAnimation.Play("ShowCardStart");
                break;
        }
        while (startAnimation.isPlaying)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        // Only x is taken from the chosen back; y and z keep the list box's own values.
        m_ListBox.transform.localPosition = new Vector3(cardback[_num].transform.localPosition.x, m_ListBox.transform.localPosition.y, m_ListBox.transform.localPosition.z);

        cardback[_num].Play();
        while (cardback[_num].isPlaying)
        {
            yield return null;
        }

        cardback[3].Play();
        while (cardback[3].isPlaying)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        startAnimation.Play("GuildWarShowCardDown");

        yield return new WaitForSeconds(2f);

        isEndShowCard = true;
    }

    /// <summary>
    /// The isOnShowCard guard makes a repeat call do nothing until SettingPrefab sets the flag
    /// again.
    /// </summary>
    public void Closefn()
    {
        if (isOnShowCard)
        {
            isOnShowCard = false;
            m_ListBox.DestroyTexture();
            this.gameObject.SetActive(false);
        }
    }
}
