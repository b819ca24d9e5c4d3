using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows a single notice on screen for a set number of seconds, then hides itself.
/// </summary>
public class StageNoticeUI : MonoBehaviour 
{
	public static StageNoticeUI instance = null;

	public TextMesh noticeText = null;

	public float defaultShowTime = 3.0f;

	void Awake()
	{
		InitInstance();
	}
	
	/// <summary>
	/// Unity does not call a method named Destroy as a message, so this does not run on
	/// destruction; instance keeps pointing at this component.
	/// </summary>
	void Destroy()
	{
		instance = null;
	}

#region Public Method
	/// <summary>
	/// 인스턴스 초기화
	/// </summary>
	public void InitInstance ()
	{
		instance = this;
	}

	void OnEnable()
	{
		// Hides the notice as soon as it is enabled if the stage has not started yet.
		if (!StagePropertie.instance.StageStart)
			gameObject.SetActive(false);
	}
	/// <summary>
	/// 메시지 표시 호출 함수
	/// </summary>
	/// <param name="message">표시 할 메시지</param>
	public void ShowMessage (string message)
	{
		ShowMessage(message, defaultShowTime);
	}

	/// <summary>
	/// 메시지 표시 호출 함수
	/// </summary>
	/// <param name="message">표시 할 메시지</param>
	/// <param name="showTime">메시지가 얼마동안 뜰것인지 초단위</param>
	public void ShowMessage (string message, float showTime)
	{
		if (GHGlobal.ShowDebugLog)
			Debug.Log(message);

		// Registers with StagePropertie before each message, as StageOption.Init and
		// StagePlayTime.OpenUI also do.
		StagePropertie.RegisteUnload(this, false, null);

		StopAllCoroutines();
		StartCoroutine(ShowCompleteQuest(message, showTime));
	}
#endregion
#region Local Method
	/// <summary>
	/// 메시지 표시 Coroutin 함수
	/// </summary>
	/// <param name="message">표시 할 메시지</param>
	/// <param name="showTime">메시지가 얼마동안 뜰것인지 초단위</param>
	IEnumerator ShowCompleteQuest (string message, float showTime)
	{
        noticeText.text = message;
		
		yield return new WaitForSeconds(showTime);
        
        // The object can be destroyed during the wait, so it is checked before being hidden.
        if (gameObject)
        	gameObject.SetActive(false);
	}
#endregion
}
