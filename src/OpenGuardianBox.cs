/*
 * Plays the reveal sequence for a guardian draw and the follow-up buttons. One of three Init
 * overloads resets the window. A server reply handler, or the ticket overload directly, then
 * registers each received guardian in the global guardian map and the new-guardian alarm. OpenAni
 * is a coroutine that plays a ready effect, waits for a guardian, spawns its model with a tier
 * effect, name and stars, and finally shows the confirm and one-more buttons. Event boxes may
 * grant several guardians, which are revealed in turn and then passed with bonus items to the
 * result window. Closing resets the calling box and hides the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



/// <summary>
/// 아이템 뽑기 연출 창
/// </summary>
public class OpenGuardianBox : GHSingleton<OpenGuardianBox, OpenGuardianBoxAttribute>
{
    /// <summary>
    /// Localized box title; the high-grade chat notice in DuplicateGuardian is skipped while this
    /// is empty.
    /// </summary>
    private string luckyboxName;
    public GameObject startSound;
    public GameObject openSound;

    public GameObject summomReadyEffect;
    public GameObject summomReadyEffect2;

    public GameObject tier123Effect;
    public GameObject tier45Effect;
    public GameObject tier67Effect;

    /// <summary>
    /// Used for regular boxes; the event overload of Init leaves it unchanged.
    /// </summary>
    private GlobalData.LuckyBoxAttribute luckyBoxAttribute;
	/// <summary>
	/// Non-null only after the event overload of Init; the other overloads reset it to null, which
	/// the one-more check at the end of OpenAni relies on.
	/// </summary>
	private Data.CGachaMain eventBoxAttribute = null;
    private Transform btnConfirm;
	private Transform btnOneMore;

	private string SpawnGaurdianPrefab;
	private TextMesh guardianName = null;
	
	/// <summary>
	/// Ten slots that InitSetting and MessageClose destroy.
	/// </summary>
	private UITexture[] getGuardianIcons = new UITexture[10];

	private UITexture oneMorePriceType = null;
	private string oneMorePriceIconName = string.Empty;
	private UILabel oneMorePrice = null;
	
	private Camera ui3dViewCamera = null;
    /// <summary>
    /// False until the ready phase of OpenAni ends; while false, MessageSkip can speed up time.
    /// </summary>
    private bool isBoxOpen = false;
    /// <summary>
    /// Seven star sprites, index 0 to 6, bound to SpriteIconStar1 to SpriteIconStar7.
    /// </summary>
    private UISprite[] starGroup = new UISprite[7];
    private GameObject starGroupObj;

    /// <summary>
    /// When true at close, the lucky box list is shown again, and the flag is then cleared.
    /// </summary>
    private bool isRefreshLuckyBoxItemList = false;
    private LuckyBoxItem calledBox;
    /// <summary>
    /// Guards the one-time child lookups in SettingPrefabs.
    /// </summary>
    private bool isSetedPrefabs = false;
    /// <summary>
    /// Price shown on the one-more button, set by SetOneMorePrice.
    /// </summary>
    private int tempCost;

    /// <summary>
    /// OpenAni polls this until it is non-null; the non-event path clears it after the reveal, so
    /// the next run waits again.
    /// </summary>
    private Client.GuardianInfo receivedItem;
    private GlobalData.GuardianAttribute guardianAttribute;

    private GameObject tempSummomReadyEffect = null;
    private GameObject tempTierEffet = null;
    private GameObject tempSoundGo = null;

    /// <summary>
    /// Guardian IDs from an event draw, in the order the server sent them.
    /// </summary>
    private int[] getGuardianListIDs;

    /// <summary>
    /// Bonus rewards from the last event draw; entries of invalidation type are dropped before the
    /// result window gets them.
    /// </summary>
    private List<REWARD_OBJECT> vectorBonusItemInfo = new List<REWARD_OBJECT>();

    /// <summary>
    /// Model of the guardian currently on display.
    /// </summary>
    private GameObject spawnGuardian;
    /// <summary>
    /// Starts true and is cleared on the first close, so after that high-grade draws no longer
    /// start the direct popup.
    /// </summary>
    private bool ableOpenBMEvent = true;

    public bool IsRefreshLuckyBoxItemList
    {
        get { return isRefreshLuckyBoxItemList; }
        set { isRefreshLuckyBoxItemList = value; }
    }

    void OnEnable()
    {
        // Expects ui3dViewCamera to have been found already by SettingPrefabs.
        ui3dViewCamera.enabled = true; 

        // Registers MessageClose on the global UI closer stack under this object's instance ID;
        // OnDisable removes the entry under the same ID.
        GHGlobal.UICloser tempCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        tempCloser.closeFn = MessageClose;
        tempCloser.tr = transform;
        GHGlobal.PushUiCloserStack(tempCloser);
    }

    void OnDisable()
    {
        if (ui3dViewCamera != null)
            ui3dViewCamera.enabled = false;

        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    /// <summary>
    /// Looks up the child transforms only once. The camera lookup sits outside the guard, so it
    /// runs again on every call.
    /// </summary>
    private void SettingPrefabs()
    {
        if (isSetedPrefabs == false)
        {
            btnConfirm = transform.FindChild("ButtonConfirm");
            btnOneMore = transform.FindChild("ButtonOneMore");

            guardianName = transform.FindChild("GuardianName").GetComponent<TextMesh>();

            for (int i = 0; i < starGroup.Length; i++)
            {
                // i + 1 maps array index 0 to the sprite named SpriteIconStar1.
                starGroup[i] = transform.FindChild("StarGroup/SpriteIconStar" + (i + 1)).GetComponent<UISprite>();
            }

            starGroupObj = transform.FindChild("StarGroup").gameObject;

            oneMorePrice = transform.FindChild("ButtonOneMore/Price").GetComponent<UILabel>();
            oneMorePriceType = transform.FindChild("ButtonOneMore/CrystalIcon").GetComponent<UITexture>();

            isSetedPrefabs = true;
        }

        ui3dViewCamera = GameObject.Find("UI3dView/Camera").GetComponent<Camera>();
    }

    /// <summary>
    /// Regular box: no request is sent here, so the reveal begins only when ReceiveLuckyBoxResponse
    /// gets the server reply.
    /// </summary>
    public void Init(GlobalData.LuckyBoxAttribute _luckyBoxAttribute, GameObject _calledBox)
    {
		eventBoxAttribute = null;
        luckyBoxAttribute = _luckyBoxAttribute;
        luckyboxName = GetLoc.Get(luckyBoxAttribute.Name);
        
        calledBox = _calledBox.GetComponent<LuckyBoxItem>();

        InitSetting();
    }

	/// <summary>
	/// Resets the window before sending the event draw request, so no old model or effect is still
	/// shown when OnResultOpenEventLuckBox handles the reply.
	/// </summary>
	public void Init(Data.CGachaMain eventBoxAttribute, GameObject _calledBox, bool applyDiscountEvent)
	{
		this.eventBoxAttribute = eventBoxAttribute;
		this.luckyboxName = GetLoc.Get(eventBoxAttribute.m_Title);
		
		calledBox = _calledBox.GetComponent<LuckyBoxItem>();
		InitSetting();
		ServerMessage.instance.ExecuteEventLuckyBox(eventBoxAttribute.m_UID, applyDiscountEvent, Definition.Protocol.CGNETMESSAGE_RESULT_OPEN_EVENT_LUCKBOX, OnResultOpenEventLuckBox);
	}

    public void Init(REWARD_OBJECT rewardGuardian)
	{
		eventBoxAttribute = null;

		InitSetting();
		luckyboxName = GetLoc.Get("_아이템뽑기티켓");
		calledBox = new LuckyBoxItem();
        calledBox.boxType = Server.LuckyBoxType.TicketGuardian;

        // 수호신 스폰 연출
        int GuardianID = rewardGuardian.cid;
        long eid = rewardGuardian.eid;
        int nCount = rewardGuardian.nAdditionalInfo;
        // nAdditionalInfo of the reward is passed as the count.
        receivedItem = new Client.GuardianInfo(eid, GuardianID, nCount, 1, 0);

		guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(GuardianID);
		receivedItem.monsterAttribute = GlobalData.instance.monsterAttributeMap[guardianAttribute.GuardianBaseID];
        GHGlobal globalInstance = GHGlobal.instance;

        
        // The guardian is added only if its eid is not already in the map, but the alarm and
        // new-monster check run either way.
        if (globalInstance.guardianInfoMap.ContainsUID(eid) == false)
        {
            globalInstance.guardianInfoMap.AddGuardian(receivedItem);
        }

        globalInstance.newGuardianAlarm.AddID(eid);
        globalInstance.AddNewMonsterCheck(guardianAttribute.GuardianBaseID);
		
        StagePropertie.RegisteUnload(this);
        StartCoroutine(OpenAni());
	}
	
	/// <summary>
	/// Handles the regular box reply. On success it registers the guardian the same way the ticket
	/// path does, and it sets the one-more price before the reveal, so the label is ready when the
	/// button appears.
	/// </summary>
	public void ReceiveLuckyBoxResponse(byte[] byteData)
    {
        StagePropertie.RegisteUnload(this);

        Server.MsgStruct.SMESSAGE_RESULT_OPEN_LUCKY_BOX resultOpenLuckyBox = new Server.MsgStruct.SMESSAGE_RESULT_OPEN_LUCKY_BOX(byteData);
        int nResult = resultOpenLuckyBox.nResult;
        // On failure the error is shown, no reveal starts, and the window closes.
        if (nResult != (int)eERROR_CODE.eERROR_CODE_SUCCESS)
        {
            ErrorDefinition.ShowErrorConfirmMessage(nResult);
            GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
            if (gameObject)
                gameObject.SetActive(false);
            return;
        }

        int _monsterID = resultOpenLuckyBox.eItem.cid;
        long _eid = resultOpenLuckyBox.eItem.eid;
        int _monsterCount = resultOpenLuckyBox.eItem.nCount;
        receivedItem = new Client.GuardianInfo(_eid, _monsterID, _monsterCount, 1, 0);

        guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(_monsterID);
        receivedItem.monsterAttribute = GlobalData.instance.monsterAttributeMap[guardianAttribute.GuardianBaseID];

        GHGlobal globalInstance = GHGlobal.instance;
        if (globalInstance.guardianInfoMap.ContainsUID(_eid) == false)
        {
            globalInstance.guardianInfoMap.AddGuardian(receivedItem);
        }

        globalInstance.newGuardianAlarm.AddID(_eid);
        globalInstance.AddNewMonsterCheck(guardianAttribute.GuardianBaseID);

        SetOneMorePrice();
		StartCoroutine(OpenAni());
    }

    /// <summary>
    /// Shows the server error and hides the window.
    /// </summary>
    public void OnResultErrorOpenEventLuckBox(int result)
    {
        ErrorDefinition.ShowErrorConfirmMessage(result);

        if (gameObject)
            gameObject.SetActive(false);
    }

	
	/// <summary>
	/// A matching forwarding stage takes priority and supplies its default price. Otherwise the
	/// event price applies only while the current time is strictly between begin and end, and the
	/// default price applies outside that window.
	/// </summary>
	public int EventBoxOpenPrice(Data.CGachaMain eventBoxAttribute)
	{
		Data.CGachaMain forwardingGacha = GetFowardingGachaMain(eventBoxAttribute);
		if (forwardingGacha == null)
		{
			System.DateTime beginEventDateTime = TG.GetDateTimeFromSystemTime(eventBoxAttribute.m_EventBeginTime);
			System.DateTime endEventDateTime = TG.GetDateTimeFromSystemTime(eventBoxAttribute.m_EventEndTime);

			if (beginEventDateTime < GHGlobal.GetCurrentRealDateTime() && GHGlobal.GetCurrentRealDateTime() < endEventDateTime)
				return eventBoxAttribute.m_Price_event;
			else
				return eventBoxAttribute.m_Price_default;
		}
		else
		{
			return forwardingGacha.m_Price_default;
		}
	}

	/// <summary>
	/// Finds the forwarding stage for the next draw: the stored count plus one, checked against
	/// m_CumulativeCount of each stage in list order. With stages 3 (ApplyMore 0), 5 (ApplyMore 1)
	/// and 10 (ApplyMore 0): a stored 3 gives 4, which lies before 5 after a stage that does not
	/// carry on, so null. A stored 5 gives 6, which lies before 10, so stage 5 carries on. A stored
	/// 9 gives 10, an exact match. A stored 12 gives 13, which is past a last stage without
	/// ApplyMore, so null.
	/// </summary>
	private Data.CGachaMain GetFowardingGachaMain(Data.CGachaMain gachaMain)
	{
		int cGachaCount = GetEventGachaReadCount(gachaMain.m_UID);
		cGachaCount++;
		
		if (gachaMain.m_vectorFowarding.Count != 0)
		{
			int index = 0;
			while (index < gachaMain.m_vectorFowarding.Count)
			{
				int beforeIndex = index;
				if (gachaMain.m_vectorFowarding[index].m_CumulativeCount > cGachaCount)
				{
					// 이전단계 부터 정보를 주어야 함
					beforeIndex = index-1;
					// The first stage is already above the next draw's count, so no stage applies
					// yet.
					if (beforeIndex < 0)
					{
						index = -1;
						break;
					}
					if (gachaMain.m_vectorFowarding[beforeIndex].m_IsApplyMore == 1)
					{
						index = beforeIndex;
					}
					else
					{
						index = -1;
					}
					break;
				}
				else if (gachaMain.m_vectorFowarding[index].m_CumulativeCount == cGachaCount)
				{
					break;
				}
				else
				{
					// 현재 단계보다 진행사항 값이 크다.
					if (index == gachaMain.m_vectorFowarding.Count-1)
					{
						if (gachaMain.m_vectorFowarding[index].m_IsApplyMore == 1)
							break;
						else
							index = -1;
						break;
					}
				}
				index++;
			}

			// index is -1 when no stage applies; a forwarding UID that is not in the event list
			// also gives null.
			if (index >= 0 && index < gachaMain.m_vectorFowarding.Count)
			{
				Data.CGachaMain forwardingGacha = GetEventGacha(gachaMain.m_vectorFowarding[index].m_FowardingGachaUID);
				if (forwardingGacha != null)
				{
					return forwardingGacha;
				}
				else
				{
					return null;
				}
			}
		}

		return null;
	}
	/// <summary>
	/// Stored draw count for the gacha UID, or 0 if no entry exists.
	/// </summary>
	private int GetEventGachaReadCount(long eidGacha)
	{
		foreach (var iter in GHGlobal.EventGachaInfos)
		{
			if (iter.eidGacha == eidGacha)
				return iter.nCount;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Event gacha with the given UID, or null if none is found.
	/// </summary>
	private Data.CGachaMain GetEventGacha(long eidGacha)
	{
		foreach (var iter in GHGlobal.EventGachaList)
		{
			if (iter.m_UID == eidGacha)
				return iter;
		}
		
		return null;
	}

    /// <summary>
    /// Handles the event draw reply. It returns early when ShowErrorConfirmMessage reports an
    /// error; otherwise it spends the two crystal cost parts combined.
    /// </summary>
    private void OnResultOpenEventLuckBox(byte[] receiveByte)
	{
        StagePropertie.RegisteUnload(this);

        Server.MsgStruct.SMESSAGE_RESULT_OPEN_EVENT_LUCKY_BOX_HEAD resultOpenLuckyBox = new Server.MsgStruct.SMESSAGE_RESULT_OPEN_EVENT_LUCKY_BOX_HEAD(receiveByte);
		
		int result = resultOpenLuckyBox.nResult;
        if (ErrorDefinition.ShowErrorConfirmMessage(result))
            return;

        GHGlobal globalInstance = GHGlobal.instance;
		globalInstance.SpendMoney(REWARD_TYPE.eREWARD_CRYSTAL, resultOpenLuckyBox.sCost.nCost + resultOpenLuckyBox.sCost.nCost2);
	
		// IDs are kept in reply order for the step-by-step reveal; receivedItem ends as the last
		// guardian, which releases the wait in OpenAni.
		getGuardianListIDs = new int[resultOpenLuckyBox.m_vectorAddedGuardianInfo.Count];
		int index = 0;
		foreach (var addedGuardian in resultOpenLuckyBox.m_vectorAddedGuardianInfo)
		{
			int GuardianID = addedGuardian.cid;
			long eid = addedGuardian.eid;
			int nLev = addedGuardian.nLev;
			getGuardianListIDs[index] = addedGuardian.cid;
			index++;

            receivedItem = new Client.GuardianInfo(eid, GuardianID, nLev, 1, 0);

            guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(GuardianID);
            receivedItem.monsterAttribute = GlobalData.instance.monsterAttributeMap[guardianAttribute.GuardianBaseID];
            GHGlobal globalInstance2 = GHGlobal.instance;

            if (globalInstance2.guardianInfoMap.ContainsUID(eid) == false)
            {
                globalInstance2.guardianInfoMap.AddGuardian(receivedItem);
            }

            globalInstance2.newGuardianAlarm.AddID(eid);
            globalInstance2.AddNewMonsterCheck(guardianAttribute.GuardianBaseID);
		}

		// 가챠횟수 갱신
		if (result == (int)eERROR_CODE.eERROR_CODE_SUCCESS)
		{
			// Only an existing count entry is incremented; no entry is created here. This runs
			// before SetOneMorePrice, so the next price sees the new count.
			foreach (var iter in GHGlobal.EventGachaInfos)
			{
				if (iter.eidGacha == eventBoxAttribute.m_UID)
					iter.nCount++;
			}
		}
        SetOneMorePrice();

        vectorBonusItemInfo.Clear();

        foreach (var v in resultOpenLuckyBox.m_vectorBonusItemInfo)
        {
            vectorBonusItemInfo.Add(v);
        }

        StartCoroutine(OpenAni());
    }

    /// <summary>
    /// Clears the previous reveal, so a one-more draw starts with no buttons, model, tier effect or
    /// icons, and skipping works again.
    /// </summary>
    void InitSetting()
    {
        SettingPrefabs();

        btnConfirm.gameObject.SetActive(false);
        btnOneMore.gameObject.SetActive(false);
        
        isBoxOpen = false;
		if (spawnGuardian)
		Destroy(spawnGuardian);
		if (tempTierEffet)
			Destroy(tempTierEffet);

		for (int i = 0; i < getGuardianIcons.Length; i++)
			if (getGuardianIcons[i]) Destroy(getGuardianIcons[i]);
	}

	/// <summary>
	/// A usable ticket wins: the cost is 1 with the ticket's icon. Otherwise a regular box uses its
	/// own cash type and price, and an event box uses crystal and EventBoxOpenPrice.
	/// </summary>
	void SetOneMorePrice()
    {
        int ticketItemID = Server.DataType.GetUseableLuckyboxTicketItemID(calledBox.boxType);

        if (calledBox.TicketCheck())
        {
            oneMorePriceIconName = GlobalData.instance.itemAttributesMap[ticketItemID].IconIndex;
            tempCost = 1;
        }
        else if (calledBox.boxType != Server.LuckyBoxType.Event)
        {
            oneMorePriceIconName = StringConverter.ConvertCashTypeToString(luckyBoxAttribute.CashType);

			tempCost = luckyBoxAttribute.Price;

        }
        else if (calledBox.boxType == Server.LuckyBoxType.Event)
		{
			oneMorePriceIconName = StringConverter.ConvertCashTypeToString(REWARD_TYPE.eREWARD_CRYSTAL);
			tempCost = eventBoxAttribute.m_Price_default;
			// 가격 계산식
			tempCost = EventBoxOpenPrice(eventBoxAttribute);
		}
		// The n0 format adds group separators and no decimals, so 1500 shows as 1,500 with the
		// current culture's separator.
		oneMorePrice.text = string.Format("{0:n0}", tempCost);
        StartCoroutine(Bundle_IconLoad(oneMorePriceIconName));
    }

    /// <summary>
    /// Waits until the icon's bundle is ready before setting the texture and the alpha-test shader.
    /// </summary>
    public IEnumerator Bundle_IconLoad(string Bundle_IconName)
    { 
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(Bundle_IconName));
        oneMorePriceType.mainTexture = TG.GetIcon(Bundle_IconName);
		oneMorePriceType.shader = StagePropertie.AlphaTest;
    }

    /// <summary>
    /// Runs the reveal. A ready effect is picked by box type, or by cash type for regular boxes.
    /// Then come two 2-second waits, the wait for a guardian, the reveal or reveals, and finally
    /// the buttons.
    /// </summary>
    IEnumerator OpenAni()
    {
		guardianName.text = string.Empty;

        for (int i = 0; i < starGroup.Length; i++)
            starGroup[i].enabled = false;

        // 보상 연출 준비시간
        if (calledBox.boxType == Server.LuckyBoxType.TicketGuardian)
        {
            NGUITools.SetLayer(summomReadyEffect2, ui3dViewCamera.gameObject.layer);
            tempSummomReadyEffect = (GameObject)TG.Instantiate(summomReadyEffect, Vector3.zero, transform.rotation);
        }
        else if (calledBox.boxType == Server.LuckyBoxType.Event)
        {
            NGUITools.SetLayer(summomReadyEffect, ui3dViewCamera.gameObject.layer);
            tempSummomReadyEffect = (GameObject)TG.Instantiate(summomReadyEffect, Vector3.zero, transform.rotation);
        }
        else
        {
            if (luckyBoxAttribute.CashType == REWARD_TYPE.eREWARD_CRYSTAL)
            {
                NGUITools.SetLayer(summomReadyEffect, ui3dViewCamera.gameObject.layer);
                tempSummomReadyEffect = (GameObject)TG.Instantiate(summomReadyEffect, Vector3.zero, transform.rotation);
            }
            else
            {
                NGUITools.SetLayer(summomReadyEffect2, ui3dViewCamera.gameObject.layer);
                tempSummomReadyEffect = (GameObject)TG.Instantiate(summomReadyEffect2, Vector3.zero, transform.rotation);
            }
        }
        
		yield return new WaitForSeconds(2.0f);
		Destroy(tempSoundGo);
		tempSoundGo = (GameObject)TG.Instantiate(startSound, Vector3.zero, transform.rotation);
		
		yield return new WaitForSeconds(2.0f);

		// MessageSkip raises the time scale to 10 during the waits above; here it goes back to 1,
		// and isBoxOpen blocks any further skips.
		GHGlobal.TimeScale = 1.0f;
		
		isBoxOpen = true;

		// 서버에서 받을때 까지 대기
		while (receivedItem == null)
			yield return null;

		// 뽑기 사운드
		Destroy(tempSoundGo);

        // Single guardian: model first, then open sound and tier effect by star grade.
        if (calledBox.boxType != Server.LuckyBoxType.Event)
        {
		    // 수호신 등장
		    yield return StartCoroutine(DuplicateGuardian(receivedItem.guardianID));

		    // 연출 사운드
		    tempSoundGo = (GameObject)TG.Instantiate(openSound, Vector3.zero, transform.rotation);

		    // 수호신 등급에 따라 효과, 사운드 설정
		    GlobalData.GuardianAttribute dupGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(receivedItem.guardianID);
		    int guardianGrade = dupGuardianAttribute.StarGrade;
		    DuplicateTierEffect(guardianGrade);
		    receivedItem = null;

		    Destroy(tempSummomReadyEffect);
        }
        else
        {
            // 뽑은 수호신 개수만큼
            for (int index = 0; index < getGuardianListIDs.Length; index++)
            {
                // 수호신 등급에 따라 효과, 사운드 설정
                GlobalData.GuardianAttribute dupGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(getGuardianListIDs[index]);
                int guardianGrade = dupGuardianAttribute.StarGrade;
                DuplicateTierEffect(guardianGrade);
                guardianName.text = string.Empty;

                yield return new WaitForSeconds(0.3f);

                // 수호신 등장
                yield return StartCoroutine(DuplicateGuardian(getGuardianListIDs[index]));
                
                Destroy(tempSummomReadyEffect);

				// 연출 사운드
				tempSoundGo = (GameObject)TG.Instantiate(openSound, Vector3.zero, transform.rotation);

				yield return new WaitForSeconds(2.0f);
				Destroy(tempSoundGo);
				if (getGuardianListIDs.Length - 1 != index)
				{
					if (spawnGuardian)
						Destroy(spawnGuardian);
					if (tempTierEffet)
						Destroy(tempTierEffet);
				}

                // 맨 마지막 수호신이면 메시지 발생
                else
                {
                    // Invalidation-type bonuses are collected first and removed afterwards, so the
                    // list is not changed while it is being looped over.
                    List<REWARD_OBJECT> invalidList = new List<REWARD_OBJECT>();
                    for (int i = 0; i < vectorBonusItemInfo.Count; ++i)
                    {
                        if (vectorBonusItemInfo[i].nType == (int)REWARD_TYPE.eREWARD_INVALIDATION)
                            invalidList.Add(vectorBonusItemInfo[i]);
                    }

                    for (int i = 0; i < invalidList.Count; ++i)
                    {
                        vectorBonusItemInfo.Remove(invalidList[i]);
                    }

                    GHSingleton<LuckyBoxResult, LuckyBoxResultAttribute>.instance.Init(getGuardianListIDs, vectorBonusItemInfo.ToArray());
                }
            }

            // Logs each bonus left in the list as delivered by mail.
            foreach (var item in vectorBonusItemInfo)
            {
                Debug.LogWarning(string.Format("메일로 지급됨 {0}, {1}, {2}", item.nType, item.cid, item.nAdditionalInfo));
            }
        }
        
        yield return new WaitForSeconds(2.0f);

        Destroy(tempSoundGo);
        
        // During tutorial step Tuto_3_8x the confirm button is shown with its collider off, so it
        // cannot be pressed.
        if (TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == (int)eTutorialStep.Tuto_3_8x)
        {
            btnConfirm.GetComponent<Collider>().enabled = false;
        }
        else
            btnConfirm.GetComponent<Collider>().enabled = true;
        
        btnConfirm.gameObject.SetActive(true);

        if (TutorialProcess.instance == null )
            GHGlobal.UIScaleTween(btnConfirm.gameObject);

        // Ticket draws end here with only the confirm button, and MemoryClear is not called.
        if (calledBox.boxType == Server.LuckyBoxType.TicketGuardian)
        {
            yield break;
        }
		
		// An event box limited to one draw does not offer one more.
		if (eventBoxAttribute != null && eventBoxAttribute.m_LimitCount == 1)
		{
			btnOneMore.gameObject.SetActive(false);
		}
		else
		{
			btnOneMore.gameObject.SetActive(true);
			GHGlobal.UIScaleTween(btnOneMore.gameObject);
		}

			
		GHGlobal.MemoryClear();
	}

	// 수호신 등급에 따른 티어 연출
	void DuplicateTierEffect(int guardianGrade)
	{
		if (guardianGrade > 5)
		{
			if (tier67Effect != null)
			{
				tempTierEffet = (GameObject)TG.Instantiate(tier67Effect, Vector3.zero, transform.rotation);
				tempTierEffet.SetActive(true);
			}
		}
		else if (guardianGrade > 3)
		{
			if (tier45Effect != null)
			{
				tempTierEffet = (GameObject)TG.Instantiate(tier45Effect, Vector3.zero, transform.rotation);
				tempTierEffet.SetActive(true);
			}
		}
		else
		{
			if (tier123Effect != null)
			{
				tempTierEffet = (GameObject)TG.Instantiate(tier123Effect, Vector3.zero, transform.rotation);
				tempTierEffet.SetActive(true);
			}
		}

        NGUITools.SetLayer(tempTierEffet, ui3dViewCamera.gameObject.layer);
    }

    // 수호신 등장 연출
    IEnumerator DuplicateGuardian(int dupGuardianID)
    {
        GlobalData.GuardianAttribute dupGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(dupGuardianID);
        int GuardianBaseID = dupGuardianAttribute.GuardianBaseID;
		SpawnGaurdianPrefab = GlobalData.instance.monsterAttributeMap[GuardianBaseID].GuardianName;
		
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(SpawnGaurdianPrefab));
		
		Object obj = BundleManager.Load(SpawnGaurdianPrefab, typeof(GameObject));
		if(obj == null)
		{
			string errorStr = string.Format("obj == null, {0}, {1}", GuardianBaseID, SpawnGaurdianPrefab);
			Debug.LogWarning(errorStr);
			yield break;
		}

		spawnGuardian = (GameObject)TG.Instantiate(obj, Vector3.zero, Quaternion.identity);
		MonsterFSM monsterFSM = spawnGuardian.GetComponent<MonsterFSM>();
        monsterFSM.monsterID = GuardianBaseID;
        // 양 설정
        monsterFSM.SetIsSheep(true);

        SkinnedMeshRenderer skinnedMeshRenderer = monsterFSM.GetComponentInChildren<SkinnedMeshRenderer>();
        GHGlobal.LoadBigTexture(skinnedMeshRenderer);

		NGUITools.SetLayer(spawnGuardian, ui3dViewCamera.gameObject.layer);
		// The NavMeshAgent is removed before the model is placed at the origin.
		Destroy(spawnGuardian.GetComponent<NavMeshAgent>());
		spawnGuardian.transform.position = Vector3.zero;						 

        // 수호신 각도에 다른 데이터 수정
        spawnGuardian.transform.localScale = spawnGuardian.transform.localScale * 1.5f * monsterFSM.viewScale;

        // Turns the model 180 degrees plus the monster's own viewAngle around the Y axis.
        spawnGuardian.transform.localRotation = Quaternion.Euler(0, 180 + monsterFSM.viewAngle, 0);

		guardianName.text = GetLoc.Get(GlobalData.instance.monsterAttributeMap[GuardianBaseID].Name);

		int guardianGrade = dupGuardianAttribute.StarGrade;
		SetStarGrade(dupGuardianAttribute.StarGrade, dupGuardianAttribute.MaxGrade);

		// 등급 이상이면 공지
		bool isNoticeType = true;
		// Enchant and Evolution kinds never trigger the notice.
		if(GlobalData.instance.monsterAttributeMap[GuardianBaseID].MonsterKind == MonsterType.Enchant ||
		   GlobalData.instance.monsterAttributeMap[GuardianBaseID].MonsterKind == MonsterType.Evolution )
		{
			isNoticeType = false;
		}

		// Grade 5 or higher with a notice-type monster and a box name posts a big chat notice; the
		// direct popup also starts if no tutorial is running and ableOpenBMEvent is still true.
		if (guardianGrade >= 5)
		{
            if (isNoticeType && luckyboxName != string.Empty)
            {
                string NoticeString = string.Format(GetLoc.Get("채팅알림_고급뽑기가디언획득"), GHGlobal.instance.userInfo.nickName, luckyboxName, guardianGrade, GetLoc.Get(GlobalData.instance.monsterAttributeMap[GuardianBaseID].Name));
                ServerMessage.instance.SendChatMessage(NoticeString, (int)eCHATTING_TYPE.eCHATTING_TYPE_BIG);
                if(TutorialProcess.instance == null && ableOpenBMEvent)
                {
                    BMEvent.instance.isShowDirectPopup = true;
                    BMEvent.instance.isWaitDirectPopup = true;

                    // Runs on GHGlobal, so the popup wait does not depend on this window staying
                    // active.
                    GHGlobal.instance.StartCoroutine(BMEvent.instance.WaitDirectPopup(BMEvent.GuardianSupportBMAtendTableID));
                }
            }
        }
	}

	// 수호신 획득 등급 설정 
	void SetStarGrade(int starGrade, int _maxGrade)
	{
		// Each missing slot shifts the row 15 units: a maximum of 5 gives -12 + 15 × 2 = 18, and a
		// maximum of 7 gives -12.
		float starGroupPosX = (-12 + (15 * (7 - _maxGrade)));
		starGroupObj.transform.localPosition = new Vector3( starGroupPosX ,starGroupObj.transform.localPosition.y, starGroupObj.transform.localPosition.z);


        for (int i = 0; i < _maxGrade; i++)
        {
            // With starGrade 3 and a maximum of 5, stars 1–3 are lit, 4–5 are unlit and 6–7 are
            // hidden.
            starGroup[i].spriteName = i < starGrade ? "iconStarL" : "iconStarLOff";
            starGroup[i].enabled = true;
        }

        for (int i = _maxGrade; i < starGroup.Length; i++)
        {
            starGroup[i].enabled = false;
        }
    }

    /// <summary>
    /// Only speeds up the ready phase; once isBoxOpen is true it has no effect.
    /// </summary>
    void MessageSkip()
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("message skip");

        if (isBoxOpen == false)
		    GHGlobal.TimeScale = 10.0f;
    }

	/// <summary>
	/// Clears the on-going flag, then starts the same box again with its stored attributes and true
	/// as the argument.
	/// </summary>
	void MessageOneMore()
	{
        GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);

        if (calledBox != null)
        {
            // 이벤트 뽑기
            if (calledBox.boxType != Server.LuckyBoxType.Event)
            {
                calledBox.InitAttribute(luckyBoxAttribute);

                calledBox.OpenBox(true);
            }
            else
            {
                // 연결된 체크로 계산
                calledBox.InitAttributeEventGacha(eventBoxAttribute);
				
				calledBox.OpenEventBox(true);
            }
        }
    }
	
	/// <summary>
	/// Does nothing while the window is inactive or before the confirm button appears, so the
	/// closer stack cannot close it during the reveal.
	/// </summary>
	public void MessageClose()
    {
        if (!gameObject.activeSelf)
            return;

        if (!btnConfirm.gameObject.activeSelf)
            return;

		GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);

        if (isRefreshLuckyBoxItemList)
            GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.MessageShowGuardianBox();

        isRefreshLuckyBoxItemList = false;

		Destroy(spawnGuardian);
		Destroy(tempTierEffet);
		for (int i = 0; i < getGuardianIcons.Length; i++)
			Destroy(getGuardianIcons[i]);

		if (calledBox != null)
        {
            if (calledBox.boxType != Server.LuckyBoxType.TicketGuardian)
            {
                // 이벤트가 있으면
                if (calledBox.boxType != Server.LuckyBoxType.Event)
                {
                    calledBox.InitAttribute(luckyBoxAttribute);
                }
                else
                {
					calledBox.InitAttributeEventGacha(eventBoxAttribute);
                }
            }
        }

        gameObject.SetActive(false);
        // Runs only on the first close of this instance.
        if (ableOpenBMEvent)
        {
            BMEvent.instance.SetFalseIsWaitDirectPopup();
            ableOpenBMEvent = false;
        }
    }
}
