/*
 * Runs a scripted, step-by-step tutorial as one persistent Unity object. Awake copies the step
 * table from GlobalData, sorts it by Index and maps each Index to its step. The Start coroutine
 * then walks the steps in that sorted order. For each step it waits for loading, the server
 * connection and the stage, sets up the UI by the step's Condition, and polls CompleteCondition,
 * which the click handlers, dialog callbacks and DelayCompleteCondition set. After each step it
 * saves the next Index to PlayerPrefs and reports it to the server, and it destroys itself when
 * CompleteCheck reports the end step for the current TutorialKind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Definition;
using Server;
using static Server.MsgStruct;
using UnityEngine;
using MATSDK;

public class TutorialProcess : MonoBehaviour
{
	/// <summary>
	/// Minimum gap in real seconds between accepted clicks; ProcessNextStep and
	/// MessageDelegateColliderClick push nextEnableClickTime this far ahead.
	/// </summary>
	public const float tutorialClickMinInterval = 0.1f;

	/// <summary>
	/// Single live tutorial; Awake sets it for the first object and destroys later ones, and
	/// OnDestroy clears it.
	/// </summary>
	public static TutorialProcess instance;

	/// <summary>
	/// Lookup from step Index to step, filled from the sorted list; Start uses it to turn a
	/// progress number into a step.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, GlobalData.TutorialAttribute> tutorialAttributeMap;
	
	/// <summary>
	/// Steps sorted ascending by Index; the order here, not the numbers, decides which step
	/// GetNextStep returns.
	/// </summary>
	private List<GlobalData.TutorialAttribute> tutorialAttributes;
	
	public NextEffct nextEffect;
	
	private readonly Color trColor = new Color(0f, 0f, 0f, 0f);
	
	private readonly Color whiteColor = new Color(1f, 1f, 1f, 1f);
	
	/// <summary>
	/// Becomes true 0.5 s into TypeAnimation, and is forced true for a few steps without text.
	/// ProcessNextStep completes a step only while it is true, so a click during the fade-in does
	/// not advance.
	/// </summary>
	private bool readingOut;
	
	/// <summary>
	/// Visual clone of clickTarget shown above the dark overlay; Update keeps it on the target, and
	/// it is hidden or destroyed once the step completes.
	/// </summary>
	private GameObject duplicatedClickTarget;
	
	private GameObject subBackGround;
	
	public UICamera uiCamera;
	
	private UITexture guideTexture;
	
	/// <summary>
	/// Step Index for which a delayed continuation is already queued, so repeated early clicks on
	/// one step queue only one.
	/// </summary>
	public static int clickedIndex;

	[SerializeField]
	private bool completeCondition;
	
	/// <summary>
	/// Index of the current step; Start compares it against hard-coded step numbers to pick
	/// per-step behaviour.
	/// </summary>
	public int tutorialProgress;
	
	private UILabel sentence;
	
	public GameObject ui;
	
	public GlobalData.TutorialAttribute currentStep;
	
	public BoxCollider delegeteCollidBox;
	
    public GameObject fingerIcon;
    
    public GameObject clickTarget;

    public Transform clickTargeetParentCamera;
    
	public Collider bgCollider;

	public TutorialKind tutorialKind;

	/// <summary>
	/// Set by the continue-dialog callbacks; Start waits for it before running any step.
	/// </summary>
	private bool isContinueComplete;

	/// <summary>
	/// Stored progress read in Start; it decides whether the continue dialog is shown.
	/// </summary>
	private int tempTutorialProgress;

	/// <summary>
	/// Clicks before this Time.realtimeSinceStartup value are early; realtime does not depend on
	/// Time.timeScale, so the gap still holds while play is paused.
	/// </summary>
	private float nextEnableClickTime;

	public GameObject fakeGemTower;

	/// <summary>
	/// Ends the frame-by-frame waits after a skip dialog; Skip_Tutorial_CB_1 and Skip_Tutorial_CB_2
	/// set it.
	/// </summary>
	private bool isSkip_After_Continue;

	/// <summary>
	/// True when the first skip dialog was answered No, which leads to the second skip dialog.
	/// </summary>
	private bool isSkip_Click01;

	/// <summary>
	/// Set when the second skip dialog is answered Yes; the skip loop in Start then breaks out.
	/// </summary>
	private bool isSkip_Confirm;
	
	public enum TutorialKind
	{
		StartTutorial,
		InfiniteDungeonTutorial,
		ArenaTutorial,
		BossRaidGuide,
		BossRaidDiscover
	}

	/// <summary>
	/// Start polls this flag to end each step. Setting it to true also restarts the delegate
	/// button's click timer and re-enables the background collider before the value is stored;
	/// setting it to false only stores the value.
	/// </summary>
	public bool CompleteCondition
	{
		get
		{
			return this.completeCondition;
		}
		
		set
		{
			if (value)
			{
				TutorialDelegateButton.instance.SetNextEnableClickTime();
				this.SetBgColliderEnable(true);
			}
			
			this.completeCondition = value;
		}
	}

	/// <summary>
	/// Clears the singleton only when this object owns it, so a duplicate destroyed in Awake leaves
	/// the live tutorial reachable.
	/// </summary>
	private void OnDestroy()
	{
		if (TutorialProcess.instance == this)
		{
			TutorialProcess.instance = null;
		}
	}

	
	private void Awake()
	{
		if (NoticePopup.IsInitInstance)
		{
			NoticePopup.instance.gameObject.SetActive(false);
		}

		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("tutorial start");
		}
	    
		// The first object survives scene loads; any later one is destroyed and returns before
		// touching the step table.
		if (TutorialProcess.instance == null)
		{
			TutorialProcess.instance = this;
			TG.DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
			return;
		}
		
		// Start reads this value in GetContinueStep to choose tutorialKind and then overwrites it
		// with that method's result. PlayerPrefs gives 0 when nothing is stored.
		this.tutorialProgress = TutorialProcess.GetTutorialProgressStep();
		
		this.tutorialAttributeMap = new System.Collections.Generic.Dictionary<int, GlobalData.TutorialAttribute>(GlobalData.instance.tutorialAttributes.Length);
		    
		this.tutorialAttributes = new List<GlobalData.TutorialAttribute>(GlobalData.instance.tutorialAttributes.Length);

		this.tutorialAttributes.AddArray(GlobalData.instance.tutorialAttributes);
		
		// Ascending Index order is what GetNextStep relies on to find the following step.
		this.tutorialAttributes.Sort(delegate(GlobalData.TutorialAttribute p1, GlobalData.TutorialAttribute p2)
		{
			return p1.Index.CompareTo(p2.Index);
		});
			
		for (int i = 0; i < this.tutorialAttributes.Count; i++)
		{
			// When two steps share an Index, the later one replaces the earlier in the map, while
			// the list keeps both.
			this.tutorialAttributeMap[this.tutorialAttributes[i].Index] = this.tutorialAttributes[i];
		}
	}

	/// <summary>
	/// Outside the click cooldown, advances at once. Inside it, queues one delayed ProcessNextStep
	/// for the time left; for example, with nextEnableClickTime 10.10 and now 10.04 it fires after
	/// 0.06 s, and further clicks on the same step return early.
	/// </summary>
	private void MessageConfirm()
	{
		print("MessageConfirm :: " + readingOut);
		if(nextEnableClickTime > Time.realtimeSinceStartup)
		{
			if (GHGlobal.ShowDebugLog)
			{
				Debug.LogWarning("nextEnableClickTime > Time.realtimeSinceStartup");
			}

			if (currentStep.Index == clickedIndex)
			{
				return;
			}
			
			// 대사출력 상태에서는 버튼 두번 누를수 없게함
			clickedIndex = currentStep.Index;
			
			StartCoroutine(DelayContinueTutorialProcess(clickedIndex, (nextEnableClickTime - Time.realtimeSinceStartup)));
			return;
		}
		
		ProcessNextStep();
	}

	/// <summary>
	/// Every call restarts the cooldown, but the step completes only after the text is readable.
	/// Stopping TypeAnimation by name works because it is always started by name.
	/// </summary>
	private void ProcessNextStep()
	{
		nextEnableClickTime = Time.realtimeSinceStartup + tutorialClickMinInterval;
		if (readingOut)
		{
			CompleteCondition = true;
			StopCoroutine("TypeAnimation");
		}
	}

	/// <summary>
	/// The captured Index is rechecked after the wait, so a continuation queued for one step cannot
	/// complete a later step.
	/// </summary>
	private System.Collections.IEnumerator DelayContinueTutorialProcess(int clickedIndex, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		if (clickedIndex != currentStep.Index)
		{
			yield break;
		}
		
		ProcessNextStep();
	}

	/// <summary>
	/// Sets CompleteCondition on the next frame rather than at once.
	/// </summary>
	public void DelayCompleteCondition()
	{
		StartCoroutine(DelayCompleteConditionCo());
	}

	private IEnumerator DelayCompleteConditionCo()
	{
		yield return null;
		CompleteCondition = true;
	}

	private void SetDelegeteCollidBox(bool enable)
	{
		if (GHGlobal.ShowDebugLog) print(string.Format("SetDelegeteCollidBox : {0}", enable));
		delegeteCollidBox.enabled = enable;
	}
	
	private void SetBgColliderEnable(bool enable)
	{
		bgCollider.enabled = enable;
	}

	/// <summary>
	/// Main tutorial loop. It prepares the UI, waits for level loading and a Connected server
	/// state, optionally offers to continue, then runs each step until CompleteCheck returns false,
	/// reporting progress after every step.
	/// </summary>
	private System.Collections.IEnumerator Start()
	{
		ui.SetActive(false);
		fingerIcon.SetActive(false);

		sentence = transform.FindChild("Camera/Panel/UI/BottomLeftAnchor/scale/Sentence").GetComponent<UILabel>();
		guideTexture = transform.FindChild("Camera/Panel/UI/BottomRightAnchor/Guide").GetComponent<UITexture>();
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log(string.Format("{0}, {1}", guideTexture, StagePropertie.AlphaTest));
		}
		
		guideTexture.shader = StagePropertie.AlphaTest;
		
		// Also picks tutorialKind and may destroy this object when that kind is already finished.
		tutorialProgress = this.GetContinueStep();

		while (SceneLoader.ApplicationIsLoadingLevel())
		{
			yield return null;
		}

		while (ServerMessage.instance.connectedState != ServerMessage.ConnectedState.Connected)
		{
			yield return null;
		}
		
		transform.FindChild("Camera/Panel/CenterAnchor").gameObject.SetActive(true);
		
		subBackGround = transform.FindChild("Camera/Panel/CenterAnchor/SubBackGround").gameObject;
		subBackGround.SetActive(false);

		tempTutorialProgress = TutorialProcess.GetTutorialProgressStep();

		// Stored progress from 900 up to but not including 5800 counts as an unfinished start
		// tutorial. For it, Start waits for the menu scene and the default confirm UI, then asks
		// whether to continue.
		bool isContinuTutorial = false;
		
		// 이어하기 확인창
		if (tempTutorialProgress >= 900 && tempTutorialProgress < 5800)
		{
			// 레벨 동기화가 되어 Load가 종료되어지면(메뉴씬)에만 이어하기 진행.
			while (StagePropertie.GameMode != GHGlobal.GameMode.Menu)
			{
				yield return null;
			}
			SetBgColliderEnable(false);
			
			while (!ConfirmUI.confirmUIMap.ContainsKey(ConfirmUI.ConfirmTypes.defaultConfirm))
			{
				yield return null;
			}
			// 스킵확인으로 들어갈 때 YesNo로 들어가고 확인을 누르면 Confirm으로 변경되기에
			// Tutorial 이어하기 부분에서도 재정의를 해준다.
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(ContinueTutorialCB, GetLoc.Get("튜토리얼이어하기_타이틀")
				, GetLoc.Get("튜토리얼이어하기_내용"), Modalable.ModalType.Modal, string.Empty, string.Empty,
				true);
			
			isContinueComplete = false;
			
			// The collider is disabled again every frame while the dialog is open, since other
			// code such as the CompleteCondition setter can enable it.
			while (!isContinueComplete)
			{
				SetBgColliderEnable(false);
				
				yield return null;
			}
			
			SetBgColliderEnable(true);
			isContinuTutorial = true;
		}
		
		
		
		// Step 700 is skipped to 900 once a user name exists.
		if (this.tutorialProgress == 700 && !string.IsNullOrEmpty(GHGlobal.UserName))
		{
			this.tutorialProgress = 900;
		}
		
		// An Index missing from the table ends the coroutine without destroying the object.
		if (tutorialAttributeMap.ContainsKey(this.tutorialProgress) == false)
		{
			Debug.LogWarning(this.tutorialProgress);
			yield break;
		}

		this.currentStep = this.tutorialAttributeMap[this.tutorialProgress];

		// Each pass handles one step; CompleteCheck returns false only at the end step of the
		// current kind.
		while(this.CompleteCheck(this.tutorialProgress))
		{
			while (SceneLoader.instance.ingLoad)
			{
				yield return null;
			}
			
			while (StagePropertie.instance == null || StagePropertie.instance.StageStart == false)
			{
				yield return null;
			}
			
			yield return null;
			#region 스킵 확인 코드
			// Skip handling at step 1000. Without a continue, the first dialog is shown. Answering
			// Yes leaves isSkip_Click01 false, so the UI returns and the step runs. Answering No
			// opens the second dialog. Yes there sets isSkip_Confirm and breaks out; No loops back
			// and asks again. After a continue, isSkip_Click01 is still false, so the loop breaks
			// at once.
			while (tutorialProgress == 1000)
			{
				ui.SetActive(false); //  스킵 확인시 예/아니오 UI 버튼이 이미 Target 으로 잡혀있음.
				SetBgColliderEnable(false);
				// 스킵확인3.
				if (!isContinuTutorial)
				{
					ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI_YesnoStrChange(Skip_Tutorial_CB_1,
						GetLoc.Get("_튜토리얼_타이틀"), GetLoc.Get("_튜토리얼_시작"), Modalable.ModalType.Modal,
						GetLoc.Get("_진행"), GetLoc.Get("_튜토리얼_스킵_확인버튼"),string.Empty, string.Empty);

					TG.FirstExcuteLog("Tutorial Start ConfirmUI");

					isSkip_After_Continue = false;

					while (!isSkip_After_Continue)
					{
						SetBgColliderEnable(false);
						yield return null;
					}
				}
				
				yield return null;
				
				// 처음부터 진행.
				if (isSkip_Click01)
				{
					yield return null;

					ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI_YesnoStrChange(Skip_Tutorial_CB_2, GetLoc.Get("_튜토리얼_스킵_타이틀"),
						GetLoc.Get("_튜토리얼_스킵_내용_1"), Modalable.ModalType.Modal,
						GetLoc.Get("_튜토리얼_스킵_확인버튼"),GetLoc.Get("_튜토리얼_스킵_취소버튼"), string.Empty, string.Empty);
					
					isSkip_After_Continue = false;
					
					while (!isSkip_After_Continue)
					{
						yield return null;
					}
					yield return null;
				}
				
				// 튜토리얼 확인 후 진행.
				else
				{
					SetBgColliderEnable(true);
					ui.SetActive(true); //  스킵 확인시 예/아니오 UI 버튼이 이미 Target 으로 잡혀있음.
					break;
				}

				if (isSkip_Confirm)
				{
					SetBgColliderEnable(true);
					ui.SetActive(true); // 스킵 확인시 예/아니오 UI 버튼이 이미 Target 으로 잡혀있음.
					currentStep = tutorialAttributeMap[tutorialProgress];
					break;
				}

				yield return null;
				yield return null;
				
			}
			#endregion
			// Step 800 waits for the menu scene and then opens the nickname window; its Condition
			// is still handled below.
			switch (this.tutorialProgress)
				{
					// 닉네임 입력창 진입~
					case 800:
						SetBgColliderEnable(false);
						
						while (StagePropertie.GameMode != GHGlobal.GameMode.Menu)
						{
							yield return null;
						}
						NickNameInputWindow.instance.Init(NickNameInputWindow.NicknameInputType.InitUserNickName);
						break;
				}

			// The step's Condition picks the setup: typed text, a highlighted click target,
			// per-step special actions, or nothing.
			switch (this.currentStep.Condition)
			{
				
				case GlobalData.TutorialAttribute.ConditionType.SELF_CONFIRM:
					
					SetBgColliderEnable(true);
					this.SetDelegeteCollidBox(false);
					this.fingerIcon.SetActive(false);

					while (SceneLoader.ApplicationIsLoadingLevel())
					{
						yield return null;
					}
					
					// These steps begin behind a loading screen, so the text waits for the loading
					// animation to end plus 1.5 s.
					if (this.currentStep.Index == 600 || this.currentStep.Index == 1200 || this.currentStep.Index == 1900
						|| this.currentStep.Index == 2400 || this.currentStep.Index == 11100
						|| this.currentStep.Index == 10000
						|| this.currentStep.Index == 20000)
					{
						ui.SetActive(false);
						
						// 이 조건문으로 들어오는 단계는 로딩창이 없어지고 effect 안에 들어가야 되기 때문에 로딩창이 없어지기를 기다림
						while (LoadingAnimatiion.ingLoadingAnimation)
						{
							yield return null;
						}
						LoadingAnimatiion.EndLoadingAnimation();
						yield return null;

						yield return new WaitForSeconds(1.5f);
					}
					
					ui.SetActive(true);

					if (!string.IsNullOrEmpty(this.currentStep.Sentence))
					{
						if (this.currentStep.Index == 900 || this.currentStep.Index == 900
						    || this.currentStep.Index == 1700 || this.currentStep.Index == 2400 || this.currentStep.Index == 3500)
						{
							// The user name is cut at its first '\0'; for example "Abc\0\0"
							// becomes "Abc". A name whose first character is '\0' gives index 0,
							// which is not above 0, so it is used unchanged.
							string str = null;
							string tempStr = string.Empty;
							int nullIndex = GHGlobal.UserName.IndexOf('\0');
							if (nullIndex > 0)
							{
								tempStr = GHGlobal.UserName.Remove(GHGlobal.UserName.IndexOf('\0'));
							}
							else
							{
								tempStr = GHGlobal.UserName;
							}
							// The cleaned name fills the {0} slot of the localized sentence.
							str = string.Format(GetLoc.Get(this.currentStep.Sentence),tempStr);
							StartCoroutine("TypeAnimation", str);
						}
						else if (this.currentStep.Index == 21400)
						{
							// Step 21400 shows a win or lose text from the match result instead of
							// its own Sentence.
							string arenaResultText = (MatchResultUI.instance.matchResult) ? "TutorialStringArenaWin" : "TutorialStringArenaLose";
							StartCoroutine("TypeAnimation", GetLoc.Get(arenaResultText));
						}
						else
						{
							StartCoroutine("TypeAnimation", GetLoc.Get(this.currentStep.Sentence));
						}
					}
					
					// Some steps also show the next marker after a delay and set
					// GHGlobal.TimeScale to 0. Later steps set it back to 1.
					switch (this.currentStep.Index)
					{
						case 11100:
							LoadingAnimatiion.EndLoadingAnimation();
							yield return new WaitForSeconds(4f);
							this.nextEffect.MessageSetOn();
							GHGlobal.TimeScale = 0f;
							break;
						
						case 11200:
							GHGlobal.TimeScale = 1f;
							this.clickTarget = GameObject.Find(this.currentStep.ClickTarget);
							MoveDegateMoveBox(this.currentStep.ArrowX, this.currentStep.ArrowY, this.currentStep.ArrowRotate);
							this.fingerIcon.SetActive(true);
							break;
						
						case 10850:
						case 20400:
						case 21200:
							this.clickTarget = GameObject.Find(this.currentStep.ClickTarget);
							MoveDegateMoveBox(this.currentStep.ArrowX, this.currentStep.ArrowY, this.currentStep.ArrowRotate);
							this.fingerIcon.SetActive(true);
							break;
						
						case 2120:
							AutoControlButton.instance.ShowButton(true);
							yield return new WaitForSeconds(1f);
							this.nextEffect.MessageSetOn();
							GHGlobal.TimeScale = 0f;
							break;
						
						case 2140:
						case 2200:
							GHGlobal.TimeScale = 1f;
							break;
						
						case 1900:
						case 2170:
							GHGlobal.TimeScale = 1f;
							LoadingAnimatiion.EndLoadingAnimation();
							yield return new WaitForSeconds(2.5f);

							this.nextEffect.MessageSetOn();
							GHGlobal.TimeScale = 0f;
							break;
					}

					break;
					
				// Needs the step's ClickTarget name. The UI is hidden until the target exists and
				// the highlight is built; an empty name sets up nothing beyond the collider.
				case GlobalData.TutorialAttribute.ConditionType.TARGET_OBJECT_CLICK:
					SetBgColliderEnable(true);
					if (string.IsNullOrEmpty(this.currentStep.ClickTarget) == false)
					{
						// 필요한 요소들 셋팅
						this.clickTarget = null;
						
						this.SetDelegeteCollidBox(false);
						this.fingerIcon.SetActive(false);
						ui.SetActive(false);
						
						while (SceneLoader.ApplicationIsLoadingLevel())
						{
							yield return null;
						}
						
						switch (this.currentStep.Index)
						{
							case 21000: 
								while (LoadingAnimatiion.ingLoadingAnimation)
								{
									yield return null;
								}
								yield return new WaitForSeconds(1.5f);
								break;
						}
						
						// GameObject.Find is retried every frame until an active object of that
						// name appears.
						while (this.clickTarget == null)
						{
							this.clickTarget = GameObject.Find(this.currentStep.ClickTarget);

							if (this.clickTarget == null)
							{
								yield return null;
							}
						}
						
						this.SetDelegeteCollidBox(true);
						
						// The delegate box copies the target's BoxCollider size and centre, with z
						// forced to 0. Without a BoxCollider the box keeps its previous geometry.
						BoxCollider colliderBox = this.clickTarget.GetComponent<BoxCollider>();
						if (colliderBox)
						{
							Vector3 colliderBoxCenter = colliderBox.center;
							colliderBoxCenter.z = 0f;
							this.delegeteCollidBox.center = colliderBoxCenter;
							this.delegeteCollidBox.size = colliderBox.size;
						}

						// These steps also wait until the target is active in the hierarchy before
						// placing the finger and the clone.
						if (this.currentStep.Index == 2050 
						    || this.currentStep.Index == 2800)
						{
							while (!this.clickTarget.activeInHierarchy)
							{
								yield return null;
							}
						}

						MoveDegateMoveBox(this.currentStep.ArrowX, this.currentStep.ArrowY, this.currentStep.ArrowRotate);
						
						this.subBackGround.SetActive(true);
						
						// The overlay must be on before the clone is made, since the clone is
						// parented next to it and drawn above it.
						DuplicateVirtualObject();

						if (this.currentStep.Index == 2160 || this.currentStep.Index == 2250)
						{
							GHGlobal.TimeScale = 0f;
						}
					}
					break;
				// Special steps show no sentence or finger. Most disable the background collider,
				// so they complete only when other code sets CompleteCondition, for example the
				// step 3600 dialog callback.
				case GlobalData.TutorialAttribute.ConditionType.SPECIAL:
					
					switch (this.tutorialProgress)
					{
						case 2000:
							GHGlobal.TimeScale = 1f;
							Transform controlExplanationTr = this.transform.Find("Camera/Panel/ControlExplanation");
							controlExplanationTr.gameObject.SetActive(true);
							ControlExplanation controlExplanation = controlExplanationTr.GetComponent<ControlExplanation>();
							controlExplanation.Init(ControlExplanation.ExplanationType.Stage);
							break;
						case 2010:
						case 2030:
						case 2100:
						case 6700:
						case 10800:
						case 11300:
						case 20900:
						case 21300:
						case 30800:
							SetBgColliderEnable(false);
							break;
						case 11400:
						case 21500:
							SetBgColliderEnable(false);
							StartCoroutine(StagePropertie.instance.ShowAskForReview());
							break;
						case 660:
							ChangeCharacter.instance.InitInTutorial();
							SetBgColliderEnable(false);
							break;
						case 2180:
						case 2300:
							GHGlobal.TimeScale = 1f;
							SetBgColliderEnable(false);
							break;
						// With friend recommendation off, step 3600 reports itself as final and
						// destroys the tutorial instead of waiting.
						case 3600:
							SetBgColliderEnable(false);
							if (GHGlobal.instance.useRecommendFriend)
							{
								ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(
									RecommendedUserAsking, GetLoc.Get("친구_초대"),
									string.Format(GetLoc.Get("추천인등록_질의"), 10),
									Modalable.ModalType.Modal, GetLoc.Get("입력"), GetLoc.Get("취소"), true);
							}
							else
							{
								// 튜토리얼 종료 시 진행도 도달값으로 진입하는 함정이 존재하기에 하드코딩 진행
								ServerMessage.instance.SendTutorialProgress(3600, true);
								Destroy(this.gameObject);
							}
							break;
						case 3700:
							SetBgColliderEnable(false);
							StartCoroutine(StagePropertie.instance.CheckAttendEvent(false));
							break;
					}
					
					// Runs for every special step after its own case, so the delegate box, finger
					// and UI are always hidden.
					SetDelegeteCollidBox(false);
					fingerIcon.SetActive(false);
					ui.SetActive(false);
					break;
				
				case GlobalData.TutorialAttribute.ConditionType.NONE:
					ui.SetActive(false);
					break;
			}

			// Step 11200 and the steps below have no typed text, so readingOut is forced true; a
			// click can then complete them while play is paused.
			if (this.tutorialProgress == 11200)
			{
				this.nextEffect.MessageSetOn();
				this.readingOut = true;
				GHGlobal.TimeScale = 0f;
			}

			if (this.tutorialProgress == 2140 || this.tutorialProgress == 2200 || this.tutorialProgress == 21200 || this.tutorialProgress == 21100)
			{
				this.readingOut = true;
				this.nextEffect.MessageSetOn();
				GHGlobal.TimeScale = 0f;
			}
			
			// Cleared before the wait, so a value set during the previous step does not skip this
			// one.
			this.CompleteCondition = false;
			
			while (this.CompleteCondition == false)
			{
				yield return null;
			}

			if (this.tutorialProgress == 11200)
			{
				GHGlobal.TimeScale = 1f;
			}
			
			if (this.tutorialProgress == 2140 || this.tutorialProgress == 2200 || this.tutorialProgress == 21200 || this.tutorialProgress == 21100)
			{
				GHGlobal.TimeScale = 1f;
			}
			
			// With a UITexture the clone is hidden and released; without one it is destroyed, and
			// the existing comment explains why.
			if (this.duplicatedClickTarget)
			{
				UITexture uiTexture = this.duplicatedClickTarget.GetComponentInChildren<UITexture>();
				// 예외처리 UITexture가 없는 경우 대비. 
				// ex: 팝업이벤트 상자버튼 열기나 파워업 버튼 눌러도 튜토리얼 전진 각 ( 튜토 단계 신설로 인한경우. ) 
				if (uiTexture)
				{
					uiTexture.enabled = false;
					this.duplicatedClickTarget.SetActive(false);
					this.duplicatedClickTarget = null;
				}
				else
				{
					//uiTexture가 없을 경우 생성된 duplicatedClickTarget을 삭제하고
					//duplicatedClickTarget을 null 처리하지 않은 경우 다수의 버튼이 튜토리얼 처리대상이 되는 경우가 발생.
					Destroy(this.duplicatedClickTarget);
				}
				
				this.subBackGround.SetActive(false);
			}
			
			// Advances to the next Index in sorted order, saves it to PlayerPrefs, looks the step
			// up, and reports it to the server as not final.
			this.tutorialProgress = GetNextStep(tutorialProgress);
			
			SetTutorialProgressStep(tutorialProgress);
			
			currentStep = tutorialAttributeMap[tutorialProgress];

			ServerMessage.instance.SendTutorialProgress(this.currentStep.Index, false);
		}
		
		// Reached only after CompleteCheck returns false; the last step is reported as final
		// before the object is destroyed.
		TG.FirstExcuteLog("Tutorial End");
		ServerMessage.instance.SendTutorialProgress(this.currentStep.Index, true);

		Destroy(this.gameObject);
	}

	private void OnReceiveRequestDeleteItem(byte[] receiveByte)
	{
		SMESSAGE_RESULT_DELETE_ITEM result = new SMESSAGE_RESULT_DELETE_ITEM(receiveByte);
		
		if (GHGlobal.ShowDebugLog)
			Debug.Log(string.Format("SMESSAGE_RESULT_DELETE_ITEM : {0}", result.nResult));
	}
	
	
	/// <summary>
	/// Click on the delegate box laid over the target. Once past the cooldown it completes the step
	/// first, then forwards OnClick to the real target; DontRequireReceiver keeps a target without
	/// an OnClick handler from raising an error.
	/// </summary>
	public void MessageDelegateColliderClick()
	{
		if(nextEnableClickTime > Time.realtimeSinceStartup)
		{
			return;
		}
		
		nextEnableClickTime = Time.realtimeSinceStartup + tutorialClickMinInterval;
			
		if (this.clickTarget)
		{
			CompleteCondition = true;
			this.clickTarget.SendMessage("OnClick",SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			Debug.LogWarning("MessageDelegateColliderClick, clickTarget == null");
		}
	}

	/// <summary>
	/// Each frame the clone follows the target's world position, then its local z is fixed at -50:
	/// z plus (-z - 50) always gives -50.
	/// </summary>
	private void Update()
	{
		if (this.duplicatedClickTarget != null)
		{
            this.duplicatedClickTarget.transform.position = this.clickTarget.transform.position;
			this.duplicatedClickTarget.transform.localPosition += new Vector3(0, 0, -duplicatedClickTarget.transform.localPosition.z - 50);
		}
	}

	/// <summary>
	/// Builds a display-only copy of clickTarget above the overlay. Every MonoBehaviour on it is
	/// disabled, then sprites, labels and textures are re-enabled. Sprites and labels are raised by
	/// 600 depth so they draw over the overlay, and colliders are disabled so clicks reach the
	/// delegate box.
	/// </summary>
	private void DuplicateVirtualObject()
	{
		this.duplicatedClickTarget = (GameObject)Instantiate(this.clickTarget);
		
		NGUITools.SetLayer(this.duplicatedClickTarget, this.gameObject.layer);

		this.duplicatedClickTarget.transform.parent = this.subBackGround.transform.parent;
		this.duplicatedClickTarget.transform.position = this.clickTarget.transform.position;
		this.duplicatedClickTarget.transform.localPosition += new Vector3(0, 0, -duplicatedClickTarget.transform.localPosition.z - 50);
		this.duplicatedClickTarget.transform.localScale = this.clickTarget.transform.localScale;
		
		MonoBehaviour[] monoBehaviours = this.duplicatedClickTarget.GetComponentsInChildren<MonoBehaviour>();
		
		foreach (MonoBehaviour monoBehaviour in monoBehaviours)
		{
			monoBehaviour.enabled = false;
		}
		
		UISprite[] uiSprites = this.duplicatedClickTarget.GetComponentsInChildren<UISprite>();
		
		foreach (UISprite uiSprite in uiSprites)
		{
			// Sprites named IsSelectedMark stay disabled on the copy.
			if (uiSprite.name != "IsSelectedMark")
			{
				uiSprite.enabled = true;
				uiSprite.depth += 600;
			}
		}
		
		UILabel[] uiLabels = this.duplicatedClickTarget.GetComponentsInChildren<UILabel>();
		
		foreach (UILabel uiLabel in uiLabels)
		{
			uiLabel.enabled = true;
			uiLabel.depth += 600;
		}
		
		UITexture[] uiTextures = this.duplicatedClickTarget.GetComponentsInChildren<UITexture>();
		
		foreach (UITexture uiTexture in uiTextures)
		{
			uiTexture.enabled = true;
		}
		
		// Each texture on the original with a material gets a new material built from the same
		// shader, and its main texture is assigned again.
		UITexture[] originUITextures = this.clickTarget.GetComponentsInChildren<UITexture>();
		
		foreach (UITexture uiTexture in originUITextures)
		{
			if (uiTexture.material)
			{
				uiTexture.material = new Material(uiTexture.material.shader);
				uiTexture.mainTexture = uiTexture.mainTexture;
			}
		}

		Collider[] colliders = this.duplicatedClickTarget.GetComponentsInChildren<Collider>();
		
		foreach (Collider collider in colliders)
		{
			collider.enabled = false;
		}

		// Localization components are switched back on after the blanket disable; those on a
		// TextMesh are moved up by 5 local units.
		GHLocalize[] ghLocalizes = this.duplicatedClickTarget.GetComponentsInChildren<GHLocalize>();
		
		foreach (GHLocalize ghLocalize in ghLocalizes)
		{
			ghLocalize.enabled = true;
			if (ghLocalize.GetComponent<TextMesh>()!=null)
			{
				ghLocalize.transform.localPosition = new Vector3(
					ghLocalize.transform.localPosition.x, 
					ghLocalize.transform.localPosition.y + 5, 
					ghLocalize.transform.localPosition.z
				);
			}
		}
		
		this.duplicatedClickTarget.SetActive(true);
	}

	/// <summary>
	/// Yes opens the coupon UI in recommender mode. Any other answer completes the step, but only
	/// while the live tutorial is at step 3600.
	/// </summary>
	private void RecommendedUserAsking(ConfirmUI.QueryType queryType)
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log(queryType);
		}
		
		switch (queryType)
		{
			case ConfirmUI.QueryType.Yes:
				CouponUI.instance.Init(CouponUI.CouponUIType.recommender);
				break;
			
			default:
				if (TutorialProcess.instance != null && TutorialProcess.instance.currentStep.Index == 3600)
				{
					TutorialProcess.instance.CompleteCondition = true;
				}
				
				break;
		}
	}

	/// <summary>
	/// Returns false once progress reaches the end step of the current kind: 5800, 15000, 25000,
	/// 30150 or 35000. The start tutorial also records a completion event. An unknown kind also
	/// returns false, ending the loop.
	/// </summary>
	private bool CompleteCheck(int tutorialProgress)
	{
		// tutorial complete 이므로 reuturn false
		switch (tutorialKind)
		{
            case TutorialKind.StartTutorial:
                if (tutorialProgress == 5800)
                {
					MATBinding.MeasureEvent(new MATEvent("Tutorial Complete" ){ attribute2 = GHGlobal.UserUID.ToString() });
                    return false;
                }
				return true;
            case TutorialKind.InfiniteDungeonTutorial:
                if (tutorialProgress == 15000)
                    return false;
				return true;
            case TutorialKind.ArenaTutorial:
                if (tutorialProgress == 25000)
                    return false;
				return true;
            case TutorialKind.BossRaidGuide:
                if (tutorialProgress == 30150)
                    return false;
				return true;
            case TutorialKind.BossRaidDiscover:
                if (tutorialProgress == 35000)
                    return false;
                return true;
			default:
				if (GHGlobal.ShowDebugLog)
				{
					Debug.Log ("Error! Check tutorialKind");
				}
				return false;
		}
	}

    /// <summary>
    /// Timeline: the text starts transparent and fades to white over 0.3 s, can be dismissed from
    /// 0.5 s, and shows the next marker at 1.5 s.
    /// </summary>
    private IEnumerator TypeAnimation(string text)
    {
        nextEffect.MessageSetOff();
        readingOut = false;
        TweenColor.Begin (sentence.gameObject, 0f, trColor);
        sentence.text = TG.GetLabelString(text);

        TweenColor.Begin (sentence.gameObject, 0.3f, whiteColor);

        yield return new WaitForSeconds(0.5f);
        readingOut = true;
        yield return new WaitForSeconds(1f);
        this.nextEffect.MessageSetOn();
    }

    /// <summary>
    /// Picks tutorialKind and the step to resume from. The kind checks run in order and later ones
    /// win, so a progress of 10000 selects the dungeon kind even without a user name. For the start
    /// tutorial, stored step 2500 resumes at 2400 and 3000 resumes at 3000. A value outside all
    /// ranges destroys the object and returns the end step 5800.
    /// </summary>
    public int GetContinueStep()
	{
		int completeStep = TutorialProcess.GetTutorialProgressStep();
		
		//튜토리얼 종류에 따른 처리
		if (string.IsNullOrEmpty(GHGlobal.UserName))
		{
			tutorialKind = TutorialKind.StartTutorial;
		}
		
		// These checks read the tutorialProgress field, which Awake loaded from the same
		// PlayerPrefs value as completeStep.
		if (tutorialProgress == 10000)
		{
			tutorialKind = TutorialKind.InfiniteDungeonTutorial;
		}
		
		if (tutorialProgress == 20000)
		{
			tutorialKind = TutorialKind.ArenaTutorial;
		}
		
		if (tutorialProgress == 30000)
		{
			tutorialKind = TutorialKind.BossRaidGuide;
		}
		
		if (tutorialProgress == 30300 || tutorialProgress == 30400)
		{
			tutorialKind = TutorialKind.BossRaidDiscover;
		}
		
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("completeStep = " + completeStep);
		}

		switch (tutorialKind)
		{
			case TutorialKind.StartTutorial:
				if (string.IsNullOrEmpty(GHGlobal.UserName))
				{
					return 600;
				}
				else if (completeStep >= 900 && completeStep < 2300)
				{
					return 900;
				}
				else if (completeStep >= 2300 && completeStep <= 2700)
				{
					return 2400;
				}
				else if (completeStep > 2700 && completeStep <= 3400)
				{
					return 3000;
				}
				else if (completeStep > 3400 && completeStep < 3600)
				{
					return 3500;
				}
				else
				{
					Destroy(this.gameObject);
					return 5800;
				}
			case TutorialKind.InfiniteDungeonTutorial:
				if (completeStep > 10000)
				{
					Destroy(this.gameObject);
					return 15000;
				}
				return 10000;
			case TutorialKind.ArenaTutorial:
				if (completeStep > 20000)
				{
					Destroy(this.gameObject);
					return 25000;
				}
				return 20000;
			// The boss raid kinds resume at the stored step itself until it passes their start
			// step.
			case TutorialKind.BossRaidGuide:
				if (completeStep > 30000)
				{
					Destroy(this.gameObject);
					return 30150;
				}
				return completeStep;
			case TutorialKind.BossRaidDiscover:
				if (completeStep > 30400)
				{
					Destroy(this.gameObject);
					return 35000;
				}
				return completeStep;
			default:
				if (GHGlobal.ShowDebugLog)
				{
					Debug.Log ("error! check completeStep");
				}
				return completeStep;
		}
	}
    
	/// <summary>
	/// Waits two frames, then shows the second skip dialog and waits until one of its answers sets
	/// isSkip_After_Continue.
	/// </summary>
	private System.Collections.IEnumerator ContinueTuto_Skip(){
		yield return null;
		yield return null;
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI_YesnoStrChange(Skip_Tutorial_CB_2, GetLoc.Get("_튜토리얼_스킵_타이틀"),
			GetLoc.Get("_튜토리얼_스킵_내용_1"), Modalable.ModalType.Modal,
			GetLoc.Get("_튜토리얼_스킵_확인버튼"),GetLoc.Get("_튜토리얼_스킵_취소버튼"), string.Empty, string.Empty);
		isSkip_After_Continue = false;
		while (!isSkip_After_Continue)
		{
			yield return null;
		}
		yield break;
	}
	
	/// <summary>
	/// No to continuing opens the skip dialog; any other answer lets Start go on from the resumed
	/// step.
	/// </summary>
	private void ContinueTutorialCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.No)
		{
			StartCoroutine(ContinueTuto_Skip());
		}
		else
		{
			isContinueComplete = true;
		}
	}

    /// <summary>
    /// Converts the target's world position into uiCamera local space. The delegate box goes to
    /// that point at z -400, and the finger is offset by the step's arrow values and turned about
    /// z; for example, target (100, 50) with arrow (30, -20) puts the finger at (130, 30). Nothing
    /// moves when clickTarget is null.
    /// </summary>
    private void MoveDegateMoveBox(float arrowX, float arrowY, float arrowRotate)
    {
        if (this.clickTarget == null)
        {
            return;
        }

        this.clickTargeetParentCamera = GetParentCamera(this.clickTarget.transform);

        Vector3 localPosition = this.clickTargeetParentCamera.transform.InverseTransformPoint(this.clickTarget.transform.position);
        Vector3 fingerPosition = localPosition;
        fingerPosition.z = -400f;
        this.delegeteCollidBox.transform.localPosition = fingerPosition;
        fingerPosition.x += arrowX;
        fingerPosition.y += arrowY;
        Vector3 tempArrowRotate = new Vector3(0f, 0f, arrowRotate);
        this.fingerIcon.transform.transform.localPosition = fingerPosition;
        this.fingerIcon.transform.localEulerAngles = tempArrowRotate;
        this.fingerIcon.SetActive(true);
        this.delegeteCollidBox.transform.localScale = this.clickTarget.transform.localScale;
    }

    private Transform GetParentCamera(Transform clickTarget)
    {
        return this.uiCamera.transform;
    }

	/// <summary>
	/// Linear search by Index in the sorted list. The last step returns its own Index, and an Index
	/// that is not found returns 0.
	/// </summary>
	private int GetNextStep(int previousStep)
    {
		for (int i = 0; i < this.tutorialAttributes.Count; i++)
		{
			if (this.tutorialAttributes[i].Index == previousStep)
			{
				if (i + 1 < this.tutorialAttributes.Count)
				{
					return this.tutorialAttributes[i + 1].Index;
				}
				else
				{
					if (GHGlobal.ShowDebugLog)
					{
						Debug.Log ("Error! check tutorialAttributes[i + 1].Index");
					}
				
					return this.tutorialAttributes[i].Index;
				}
			}
		}
		
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log ("Error Check previousStep");
		}
		
        return 0;
    }

    /// <summary>
    /// Progress is stored under a key that includes the device's unique identifier.
    /// </summary>
    public static string GetTutorialKey()
    {
        return string.Format("TutorialProgress{0}", SystemInfo.deviceUniqueIdentifier);
    }
    
	public static void SetTutorialProgressStep (int step)
	{
		PlayerPrefs.SetInt (TutorialProcess.GetTutorialKey (), step);
	}
	
	public static int GetTutorialProgressStep ()
	{
		// Returns 0 when no progress has been stored for this device.
		return PlayerPrefs.GetInt (TutorialProcess.GetTutorialKey ());
	}

	/// <summary>
	/// True while a tutorial runs in the battle scene, that is while its instance is live.
	/// </summary>
	public static bool GetIsBattleTutorial ()
	{
		return instance != null;
	}

	private void Skip_Tutorial_CB_1(ConfirmUI.QueryType queryType)
	{
		// Only Yes and No change the flags; any other answer leaves Start waiting.
		if (queryType == ConfirmUI.QueryType.No)
		{
			// '아니오,진행'인 경우
			isSkip_Click01 = true;
			isSkip_After_Continue = true;
		}
		else if (queryType == ConfirmUI.QueryType.Yes)
		{
			// '예,스킵' 일 경우
			isSkip_Click01 = false;
			isSkip_After_Continue = true;
		}
	}
	
	private void Skip_Tutorial_CB_2(ConfirmUI.QueryType queryType)
	{
		// Yes reports the previously stored step as final and stores 5800. It then sets the flags
		// that end Start's waits, uses one of the tutorial items locally and on the server,
		// refreshes the menu icon when the menu is active, and destroys the tutorial.
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			// '예,스킵'인 경우
			TG.FirstExcuteLog("Tutorial Skip");
			// 서버로 보내는 로그는 무조건 성공 플래그를 달아서 보내야 함.
			int tempTutorialStep = TutorialProcess.GetTutorialProgressStep();
			TutorialProcess.SetTutorialProgressStep(5800);
			if (GHGlobal.ShowDebugLog)
			{
				Debug.Log("tempTutorialStep = " + tempTutorialStep);
			}
			ServerMessage.instance.SendTutorialProgress(tempTutorialStep, true);
			isSkip_After_Continue = true;
			isSkip_Confirm = true;
			int tutorialItemCode = 500041;
			GHGlobal.ItemCount item = new GHGlobal.ItemCount(tutorialItemCode);
			// The sequence from UseItem is what the server delete request is sent for; the reply
			// is only logged.
			long itemSeq = item.UseItem();
			ServerMessage.instance.SendDeleteItemEvent(itemSeq, Definition.Protocol.CGNETMESSAGE_RESULT_DELETE_ITEM, this.OnReceiveRequestDeleteItem);

			if (GHGlobal.instance.IshaveItem(tutorialItemCode))
			{
				GHGlobal.instance.UseItem(tutorialItemCode);
			}
			
			GHGlobal.instance.PublicRecommendedUserAsking();
			
			if (MenuBtnUI.instance && MenuBtnUI.instance.gameObject.activeInHierarchy)
			{
				MenuBtnUI.instance.SetEventIcon();
			}

			Destroy(this.gameObject);
		}
		else if (queryType == ConfirmUI.QueryType.No)
		{
			// No sets both flags, so either the skip loop or the wait after the continue dialog
			// ends, whichever one opened this dialog.
			isSkip_After_Continue = true;
			isContinueComplete = true;
		}
			
	}
}
