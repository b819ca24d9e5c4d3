/*
 * Runs a touch-advanced dialogue: TalkWindowInit clones a template child into five boxes, then
 * ShowText starts two coroutines sharing the entry list and talkIndex. ShowTextList hides other
 * active objects under LimitPool and, every 0.1 seconds, puts the entry at talkIndex into the
 * first idle box, while GetTouchEvent closes the current box and advances talkIndex per touch.
 * Passing the list end sets isEndTalkEvent, stopping both loops and restoring the hidden objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TalkWindow : MonoBehaviour {

	public static TalkWindow instance;

	/// <summary>
	/// Template found by SettingPrefabs; its clones are parented here at unit scale.
	/// </summary>
	TalkWindowBox talkBoxOrigin;
	TalkWindowBox[] talkBoxs = new TalkWindowBox[5];

	public bool isEndTalkEvent;
	public int talkIndex;
	public int currentBoxIndex;

	List<TalkWindowInfo> talkWindowInfoList = new List<TalkWindowInfo>();

	public bool isAbleNext = true;

	//////////////////////
	#region INIT SET
	public void InitInstance()
	{
		instance = this;
	}
	void OnDestroy()
	{
		if(instance == this){
			instance = null;
		}
	}
	#endregion
	//////////////////////
	#region MAIN
	public void TalkWindowInit()
	{
		isAbleNext = true;
		isEndTalkEvent = false;
		gameObject.SetActive(true);

		SettingPrefabs();
		CreateTalkWindowBox();
	}
	/// <summary>
	/// A held touch counts again only after the 0.5 second wait, so at most one entry advances per
	/// half second.
	/// </summary>
	IEnumerator GetTouchEvent()
	{
		talkIndex = 0;
		bool isAlbeTouch = true;
		float forSec = 0.5f;
		while(isEndTalkEvent == false){
			if(Input.touchCount > 0){
				if(isAlbeTouch){
					isAlbeTouch = false;
					talkBoxs[currentBoxIndex].CloseTalk();
					talkIndex++;
					yield return new WaitForSeconds(forSec);
					isAlbeTouch = true;
				}
			}
			yield return null;
		}
	}
	#endregion
	//////////////////////
	#region 
	void CreateTalkWindowBox()
	{
		for(int i=0; i<talkBoxs.Length; i++)
		{
			GameObject obj = (GameObject)TG.Instantiate(talkBoxOrigin.gameObject);
			talkBoxs[i] = obj.GetComponent<TalkWindowBox>();
			talkBoxs[i].transform.parent = this.transform;
			talkBoxs[i].transform.localScale = Vector3.one;
		}
	}
	#endregion
	////////////////
	#region SETTING
	void SettingPrefabs()
	{
		talkBoxOrigin = transform.FindChild("TalkWindowBox").GetComponent<TalkWindowBox>();
	}
	#endregion
	//////////////////////
	#region 
	public void ShowText(List<TalkWindowInfo> _infoList)
	{
		talkWindowInfoList = _infoList;
		talkIndex = 0;
		StartCoroutine(ShowTextList());
		StartCoroutine(GetTouchEvent());
	}
	IEnumerator ShowTextList()
	{	
		// The result includes the pool's own transform and possibly this window, hence both are
		// excluded; only objects hidden here are re-enabled at the end.
		Transform[] limitpoolChildObjectList = LimitPool.instance.transform.GetComponentsInChildren<Transform>();
		List<GameObject> trueObject = new List<GameObject>();
		for(int i=0; i<limitpoolChildObjectList.Length; i++)
		{
			if(limitpoolChildObjectList[i].gameObject.activeInHierarchy &&
				LimitPool.instance.gameObject != (limitpoolChildObjectList[i].gameObject) &&
				gameObject != (limitpoolChildObjectList[i].gameObject)){
				limitpoolChildObjectList[i].gameObject.SetActive(false);
				trueObject.Add(limitpoolChildObjectList[i].gameObject);
			}
		}

		float waitSec = 0.1f;
		while(!isEndTalkEvent){
			if(isAbleNext){
				PlayShowText();
			}
			yield return new WaitForSeconds(waitSec);
		}

		for(int i=0; i<trueObject.Count; i++)
		{
			trueObject[i].SetActive(true);
		}
	}
	void PlayShowText()
	{
		// With three entries, talkIndex 3 ends the event.
		if(talkWindowInfoList.Count <= talkIndex){
			isEndTalkEvent = true;
			return;
		}
		// Cleared even when all five boxes are busy, so no further entry appears until isAbleNext
		// turns true again.
		isAbleNext = false;
		for(int i=0; i<talkBoxs.Length; i++){
			if(talkBoxs[i].isShowNow == false)
			{
				talkBoxs[i].ShowText(talkWindowInfoList[talkIndex]);
				currentBoxIndex = i;
				break;
			}
		}
	}
	#endregion
	////////////////
	public class TalkWindowInfo
	{
		public string showText;
		public Attackable talkUnit;
		public bool isEndTalk;

		public TalkWindowInfo()
		{
			isEndTalk = false;
		}
		public TalkWindowInfo(string _text, Attackable _unit)
		{
			showText = _text;
			talkUnit = _unit;
			isEndTalk = false;
		}
	}
}
