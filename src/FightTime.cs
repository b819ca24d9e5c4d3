/*
 * Drives the fight timer HUD: a main time label, a bonus-time label, point and time backgrounds,
 * and nickname objects. InitPrefab caches the child references once and clears both labels on
 * every call, so methods that touch the labels either call it first or rely on OnEnable having
 * done so. The static instance is set only through InitInstance and is cleared on destroy.
 */
using UnityEngine;
using System.Collections;

public class FightTime : MonoBehaviour
{
	public static FightTime instance;
	UILabel fightTimeLabel;
	UILabel addTimeLabel;
    GameObject pointLabel;
    GameObject timeLabel;
    GameObject enamyNickName;
    GameObject userNickName;
	bool initPrefab = false;

    private GameObject m_effectPrefab;

	public void InitInstance()
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		instance = null;
	}

    public void OpenUI()
	{
		InitPrefab();
        // OpenUI shows the point and time backgrounds in InfiniteWar and hides them in every other
        // mode; in InfiniteWar the point background's x scale becomes 336.
        bool stagePointShow = StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar;
        pointLabel.SetActive(stagePointShow);
        timeLabel.SetActive(stagePointShow);

        if (stagePointShow)
        {
            Vector3 pointDefultSize = pointLabel.transform.localScale;
            switch (StagePropertie.GameMode)
            {
                case GHGlobal.GameMode.InfiniteWar:
                    pointDefultSize.x = 336f;
                    pointLabel.transform.localScale = pointDefultSize;
                    break;
                case GHGlobal.GameMode.MonsterArena:
                    pointDefultSize.x = 430f;
                    pointLabel.transform.localScale = pointDefultSize;
                    break;
            }
        }

        StagePropertie.RegisteUnload(this);
	}

    void OnDisable()
    {
        // Disabling hides both nicknames, hides the backgrounds and clears both labels through
        // ShowTimeBG.
        enamyNickName.SetActive(false);
        userNickName.SetActive(false);
        ShowTimeBG(false);
    }

    public void CloseUI()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        InitPrefab();
    }

    void InitPrefab()
    {	
        if (initPrefab == false)
		{
			fightTimeLabel = transform.FindChild("FightTimeLabel").GetComponent<UILabel>();
			addTimeLabel = transform.FindChild("AddTimeLabel").GetComponent<UILabel>();
            pointLabel = transform.FindChild("PointLabel").gameObject;
            timeLabel = transform.FindChild("TimeLabel").gameObject;
            enamyNickName = transform.Find("EnamyNickName").gameObject;
            userNickName = transform.Find("UserNickName").gameObject;
            ShowTimeBG(false);
			initPrefab = true;
		}
		
		fightTimeLabel.text = string.Empty;
		addTimeLabel.text = string.Empty;
	}

	/// <summary>
	/// Needs the labels already cached by InitPrefab, since it does not call it.
	/// </summary>
	public void SetFirstInit()
	{
		fightTimeLabel.text = string.Empty;
		addTimeLabel.text = string.Empty;
	}

	public void ShowTime(int second)
	{
		InitPrefab();
		
		// Seconds under 10 get a leading zero, so 125 gives 2:05 and 130 gives 2:10.
		if ((second % 60) > 9)
		{
			fightTimeLabel.text = string.Format("{0:n0}:{1:n0}", (second / 60), (second % 60));
		}
		else
		{
			fightTimeLabel.text = string.Format("{0:n0}:0{1:n0}", (second / 60), (second % 60));
		}
	}

    public void PlayTimeEffect()
    {
        // Each call instantiates a new effect at the time label's position, parented to this
        // object and on its layer; m_effectPrefab keeps only the latest one.
        m_effectPrefab = (GameObject)BundleManager.InstantiateObject("TimeDecreaseEffect");
        m_effectPrefab.layer = this.gameObject.layer;
        m_effectPrefab.transform.parent = this.transform;
        m_effectPrefab.transform.position = fightTimeLabel.transform.position;
        NGUITools.SetLayer(m_effectPrefab, this.transform.gameObject.layer);
    }

	/// <summary>
	/// Shows a bonus such as +5s and flashes both labels from green to white while shrinking them
	/// from scale 50 to 35 over 0.5 seconds. The bonus label is cleared after 1 second.
	/// </summary>
	public void ShowAddTime(int second)
	{
		addTimeLabel.text = string.Format("+{0:n0}s", second);
		addTimeLabel.color = Color.green;
		TweenColor.Begin (addTimeLabel.gameObject, 0.5f, new Color(1f,1f,1f,1f));
		addTimeLabel.transform.localScale = new Vector3(50f,50f);
		iTween.ScaleTo (addTimeLabel.gameObject, new Vector2 (35f, 35f), 0.5f);

		fightTimeLabel.color = Color.green;
		TweenColor.Begin (fightTimeLabel.gameObject, 0.5f, new Color(1f,1f,1f,1f));
		fightTimeLabel.transform.localScale = new Vector3(50f,50f);
		iTween.ScaleTo (fightTimeLabel.gameObject, new Vector2 (35f, 35f), 0.5f);

        if (gameObject != null)
        {
            StartCoroutine(DelayDisable(addTimeLabel, 1f));
        }
	}

	IEnumerator DelayDisable(UILabel uiLabel, float delayTime)
	{
		yield return new WaitForSeconds (delayTime);
		uiLabel.text = string.Empty;
	}

    /// <summary>
    /// Hiding the backgrounds also clears both time labels; showing them leaves the text as it is.
    /// </summary>
    internal void ShowTimeBG(bool state)
    {
        pointLabel.gameObject.SetActive(state);
        timeLabel.gameObject.SetActive(state);
        if (state == false)
        {
            fightTimeLabel.text = string.Empty;
            addTimeLabel.text = string.Empty;
        }
    }
}
