/*
 * Plays the story dialogue for a stage trigger. CheckInit finds the terms for a stage and trigger
 * type and decides through AbleTalkInfo whether they should play; only in that case does it touch
 * the singleton instance, and otherwise it runs the callback at once. Init resets state, binds the
 * UI children once and starts ShowTalk. ShowTalk sets Time.timeScale to 0, loads any changed
 * images and shows one text line of the current talk entry. MessageNextTalk steps through up to
 * six lines per entry and then through the entries from StartIndex to EndIndex. CloseTalk restores
 * time, saves the terms Index as the progress step in PlayerPrefs and invokes the callback.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Talk 체크하기 
/// </summary>
public class TalkProcess : GHSingleton<TalkProcess, TalkProcessAttribute>
{
	/// <summary>
	/// Parameterless callback, run when the talk closes or when it is skipped.
	/// </summary>
	public delegate void Action();

	public enum TalkTermsType : int
	{
		StageStart,
		BossAppearance,
		StageClear,
	}

	private UITexture _backImage;
	private UITexture _leftImage;
	private UITexture _rightImage;
	private GameObject _bgGroup;
	private UILabel _name;
	private UILabel _talkValue;
	private BoxCollider _nextButton;
	private GameObject _TalkBase;
	private bool isSettingPrefabs;

	private GlobalData.StoryTermsAttribute currentTerms;
	private GlobalData.StoryTalkAttribute beforeTalks;
	private GlobalData.StoryTalkAttribute currentTalks;
	private int currentIndex;
	private int currentSubIndex;
	/// <summary>
	/// Selects which TalkString0 to TalkString5 of the current entry is shown.
	/// </summary>
	private TalkTermsType currentTermsType;
	/// <summary>
	/// Becomes false once the next string of the entry is empty, so the next tap moves on to the
	/// next entry instead of the next line.
	/// </summary>
	private bool ableChangeSubIndex = true;
	private Action nextFunction;
	/// <summary>
	/// Real time before which taps are ignored; real time is used because timeScale is 0 while a
	/// talk is shown.
	/// </summary>
	private float ableNextBtnTime;
	/// <summary>
	/// False while ShowTalk is still loading images, so taps cannot start overlapping coroutines.
	/// </summary>
	private bool ableNextTalk;
	private LoadingAnimatiion LoadingAnimation;

	internal static void CheckInit(int _stageNumber, TalkTermsType talkTermsType, Action cbFunction = null)
	{
		// 기본이 안되는거 이렇게 하게 만든 이유는 인스턴스를 잡지 않고 함수 실행후 초기화 작업을 진행하면 해지 되는 단점이 있어서
		// 실행될꺼면 인스턴스를 잡도록 해준다.
		bool able = false;
		// 저장 공간에서 가져오게끔
		GlobalData.StoryTermsAttribute _currentTerms = GetTerms(_stageNumber, talkTermsType);
		if (_currentTerms != null)
		{
			able = AbleTalkInfo(_currentTerms);
		}
		if (able == true)
		{
			TalkProcess.instance.Init(_stageNumber, talkTermsType, cbFunction);
		}
		else if (cbFunction != null)
		{
			cbFunction();
		}
	}

	private void SettingPrefabs()
	{
		if (isSettingPrefabs == false)
		{
			// AddComponent creates new UITextures; the isSettingPrefabs guard keeps this to once
			// per instance.
			_backImage = transform.Find("Camera/Panel/CenterAnchor/BackImage").gameObject.AddComponent<UITexture>();
			_leftImage = transform.Find("Camera/Panel/UI/BottomLeftAnchor/CharacterImage").gameObject.AddComponent<UITexture>();
			_rightImage = transform.Find("Camera/Panel/UI/BottomRightAnchor/CharacterImage").gameObject.AddComponent<UITexture>();

			_bgGroup = transform.Find("Camera/Panel/UI/CenterAnchor/BGGroup").gameObject;
			_name = transform.Find("Camera/Panel/UI/BottomLeftAnchor/Talk/Name").GetComponent<UILabel>();
			_talkValue = transform.Find("Camera/Panel/UI/BottomLeftAnchor/Talk/TalkValue").GetComponent<UILabel>();
			_TalkBase = transform.Find("Camera/Panel/UI/BottomLeftAnchor/Talk").gameObject;
			_nextButton = transform.Find("Camera/Panel/UI/CenterAnchor/NextButtonCollider").GetComponent<BoxCollider>();

			isSettingPrefabs = true;
		}
	}

	/// <summary>
	/// Leaves _TalkBase untouched; OnBaseUI turns it on again.
	/// </summary>
	private void ClearPrefab()
	{
		_bgGroup.SetActive(false);
		_name.text = string.Empty;
		_talkValue.text = string.Empty;
		_nextButton.enabled = false;
		_backImage.mainTexture = null;
		_backImage.enabled = false;
		_leftImage.mainTexture = null;
		_leftImage.enabled = false;
		_rightImage.mainTexture = null;
		_rightImage.enabled = false;
	}

	private void OnBaseUI()
	{
		_bgGroup.SetActive(true);
		_TalkBase.SetActive(true);
		_nextButton.enabled = true;
	}

	private void Init(int _stageNumber, TalkTermsType _termtype, Action cbFunction = null)
	{
		// 멤버 변수 초기화
		this.currentTerms = null;
		this.nextFunction = null;
		this.beforeTalks = null;
		this.currentTalks = null;
		currentIndex = 0;
		currentSubIndex = 0;
		ableChangeSubIndex = true;
		// 레이드라면 하지 않게
		if (StagePropertie.GameMode == GHGlobal.GameMode.StageRaid)
		{// 레이드라면 스킵합니다.
			if (cbFunction != null)
				cbFunction();
			// Raid mode runs the callback first and then hides the object without showing any
			// talk.
			this.gameObject.SetActive(false);
			return;
		}
		// 핸들러가 있다면 할당
		if (cbFunction != null)
			nextFunction = cbFunction;
		// 다이얼로그 셋팅
		currentTermsType = _termtype;
		ableChangeSubIndex = true;

		SettingPrefabs();

		ClearPrefab();

		// Looked up again rather than passed in from CheckInit; a null result or a failing
		// AbleTalkInfo runs the callback and hides the object.
		currentTerms = GetTerms(_stageNumber, _termtype);

		if (currentTerms == null)
		{
			if (cbFunction != null)
				cbFunction();

			this.gameObject.SetActive(false);

			return;
		}

		// false 일때는 진행하지 않습니다.
		if (AbleTalkInfo(currentTerms) == false)
		{
			if (cbFunction != null)
				cbFunction();

			this.gameObject.SetActive(false);

			return;
		}

		this.gameObject.SetActive(true);

		// The first tap is accepted only 1.5 seconds of real time after the talk starts.
		ableNextBtnTime = Time.realtimeSinceStartup + 1.5f;

		// currentIndex is a key into storyTalkAttributeMap and runs up to EndIndex.
		currentIndex = currentTerms.StartIndex;

		StartCoroutine(ShowTalk());
	}

	/// <summary>
	/// 연락선으로 정체
	/// </summary>
	/// <returns></returns>
	public static bool AbleTalkInfo(GlobalData.StoryTermsAttribute _currentTerms)
	{
		// The step is the Index of the last closed talk, or 0 if none was stored. Example: with
		// step 3, Index 4 plays; Index 2 also plays while the step is 0 or 1; StageNumber 0 always
		// plays.
		int talkStep = GetTalkProgressStep();
		// 스테이지 연락선은 예외로 연락선으로 끊지 않음
		if (_currentTerms.StageNumber == 0)
			return true;

		// 현재 번호가 진행 스테이지 번호보다 인덱스 번호가 크다면 넘어감
		if (_currentTerms.Index == 2 && talkStep < 2)
			return true;

		if (talkStep + 1 == _currentTerms.Index) // 진행 이후
			return true;

		return false;
	}

	public static GlobalData.StoryTermsAttribute GetTerms(int _stageNumber, TalkTermsType _termtype)
	{
		// Returns the first terms in the stage's list whose TermsType matches, or null when the
		// stage is absent or nothing matches.
		if (GlobalData.instance.storyTermsAttributeMap.ContainsKey(_stageNumber) == true)
		{
			// 다이얼 로그 안에서 있는 터미스 타입 확인
			for (int i = 0; i < GlobalData.instance.storyTermsAttributeMap[_stageNumber].Count; i++)
			{
				if (GlobalData.instance.storyTermsAttributeMap[_stageNumber][i].TermsType == _termtype)
				{
					return GlobalData.instance.storyTermsAttributeMap[_stageNumber][i];
				}
			}
		}
		return null;
	}

	private IEnumerator ShowTalk()
	{
		_nextButton.enabled = true;
		ableNextTalk = false;
		// For StageStart, waits frame by frame while the loading animation is shown, before
		// pausing the game.
		if (currentTermsType == TalkTermsType.StageStart)
		{
			if (LoadingAnimation != null)
			{
				// 로딩 켜져있으면 대기
				while (LoadingAnimation.Get_is_UIactive())
				{
					yield return null;
				}
			}
		}

		// Stays 0 until CloseTalk sets it back to 1; the yield return null waits above still
		// advance each frame.
		Time.timeScale = 0;

		// A missing entry closes the talk at once, which still saves progress and runs the
		// callback.
		if (GlobalData.instance.storyTalkAttributeMap.ContainsKey(currentIndex) == false)
		{
			CloseTalk();
			yield break;
		}

		currentTalks = GlobalData.instance.storyTalkAttributeMap[currentIndex];

		// Each image is hidden when its name is empty and otherwise loaded only when it differs
		// from the previous entry's or when there is no previous entry; moving to the next line in
		// the same entry reloads nothing.
		if (string.IsNullOrEmpty(currentTalks.BigImage) == true)
		{
			_backImage.mainTexture = null;
			_backImage.enabled = false;
		}
		else if (beforeTalks != null)
		{
			if (beforeTalks.BigImage != currentTalks.BigImage)
			{
				yield return StartCoroutine(ShowImage(_backImage, currentTalks.BigImage));
			}
		}
		else
			yield return StartCoroutine(ShowImage(_backImage, currentTalks.BigImage));

		if (string.IsNullOrEmpty(currentTalks.LeftFaceImage) == true)
		{
			_leftImage.mainTexture = null;
			_leftImage.enabled = false;
		}
		else if (beforeTalks != null)
		{
			if (beforeTalks.LeftFaceImage != currentTalks.LeftFaceImage)
			{
				yield return StartCoroutine(ShowImage(_leftImage, currentTalks.LeftFaceImage));
			}
		}
		else
			yield return StartCoroutine(ShowImage(_leftImage, currentTalks.LeftFaceImage));

		if (string.IsNullOrEmpty(currentTalks.RightFaceImage) == true)
		{
			_rightImage.mainTexture = null;
			_rightImage.enabled = false;
		}
		else if (beforeTalks != null)
		{
			if (beforeTalks.RightFaceImage != currentTalks.RightFaceImage)
			{
				yield return StartCoroutine(ShowImage(_rightImage, currentTalks.RightFaceImage));
			}
		}
		else
			yield return StartCoroutine(ShowImage(_rightImage, currentTalks.RightFaceImage));

		OnBaseUI();

		// Shows line currentSubIndex and marks it as the last when the next string is empty; with
		// strings 0 and 1 filled, the entry takes two taps, and case 5 is always the last.
		switch (currentSubIndex)
		{
			case 0:
				_talkValue.text = GetLoc.Get( currentTalks.TalkString0 );

				if (string.IsNullOrEmpty(currentTalks.TalkString1) == true)
				{
					ableChangeSubIndex = false;
				}
				break;
			case 1:
				_talkValue.text = GetLoc.Get( currentTalks.TalkString1 );

				if (string.IsNullOrEmpty(currentTalks.TalkString2) == true)
				{
					ableChangeSubIndex = false;
				}
				break;
			case 2:
				_talkValue.text = GetLoc.Get( currentTalks.TalkString2 );

				if (string.IsNullOrEmpty(currentTalks.TalkString3) == true)
				{
					ableChangeSubIndex = false;
				}
				break;
			case 3:
				_talkValue.text = GetLoc.Get( currentTalks.TalkString3 );

				if (string.IsNullOrEmpty(currentTalks.TalkString4) == true)
				{
					ableChangeSubIndex = false;
				}
				break;
			case 4:
				_talkValue.text = GetLoc.Get( currentTalks.TalkString4 );

				if (string.IsNullOrEmpty(currentTalks.TalkString5) == true)
				{
					ableChangeSubIndex = false;
				}
				break;
			case 5:
				_talkValue.text = GetLoc.Get( currentTalks.TalkString5 );
				ableChangeSubIndex = false;
				break;
		}

		// An empty localized text hides the background group.
		if (string.IsNullOrEmpty(_talkValue.text) == true)
			_bgGroup.SetActive(false);

		beforeTalks = currentTalks;
		// Taps are accepted only after the images have loaded and the text is set.
		ableNextTalk = true;
	}

	/// <summary>
	/// Runs the bundle load on BundleManager's coroutine host and waits for it to finish before
	/// activating the texture's object.
	/// </summary>
	private IEnumerator ShowImage(UITexture _texture, string _imageName)
	{
		yield return BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(_texture, _imageName, UITexture.UnlitTransparentColored, true));

		_texture.gameObject.SetActive(true);
	}

	private void MessageNextTalk()
	{
		if (ableNextTalk == false)
			return;

		if (ableNextBtnTime > Time.realtimeSinceStartup)
			return;

		// Advances to the next line, or to the next entry with the line index reset, or closes
		// after EndIndex; each advance adds a 0.1 second tap delay. With StartIndex 10 and
		// EndIndex 12, entries 10, 11 and 12 are shown.
		if (ableChangeSubIndex == true)
		{
			currentSubIndex++;
			ableNextBtnTime = Time.realtimeSinceStartup + 0.1f;
			StartCoroutine(ShowTalk());
		}
		else 
		{
			if (currentIndex < currentTerms.EndIndex)
			{
				currentIndex++;
				currentSubIndex = 0;
				ableChangeSubIndex = true;
				ableNextBtnTime = Time.realtimeSinceStartup + 0.1f;
				StartCoroutine(ShowTalk());
			}
			else
				CloseTalk();
		}
	}

	/// <summary>
	/// Restores time and hides the UI before saving progress, so the callback runs with the game
	/// already unpaused.
	/// </summary>
	private void CloseTalk()
	{
		_nextButton.enabled = false;

		Time.timeScale = 1;
		ClearPrefab();
		this.gameObject.SetActive(false);
		
		SetTalkProgressStep(currentTerms.Index);

		if (nextFunction != null)
		{
			nextFunction();
		}
	}

	public void SetLoadingUI(LoadingAnimatiion LoadingAnimatiioncs)
	{
		this.LoadingAnimation = LoadingAnimatiioncs;
	}

	/// <summary>
	/// With step 1, AbleTalkInfo lets terms with Index 2 play next.
	/// </summary>
	public void TalkClear()
	{
		this.SetTalkProgressStep(1);
	}

	/// <summary>
	/// The key includes the device's unique identifier, so progress is stored per device.
	/// </summary>
	public static string GetTalkKey()
	{
		return string.Format("TalkProgress{0}", SystemInfo.deviceUniqueIdentifier);
	}

	public void SetTalkProgressStep(int step)
	{
		PlayerPrefs.SetInt(GetTalkKey(), step);
	}

	/// <summary>
	/// Returns 0 when no value is stored yet.
	/// </summary>
	public static int GetTalkProgressStep()
	{
		return PlayerPrefs.GetInt(GetTalkKey());
	}
}
