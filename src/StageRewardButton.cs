/*
 * Runs the treasure-box reward buttons on the stage result screen. Each button adds itself to a
 * shared static list in Awake and removes itself in OnDestroy. StartSpriteAnimation resets, fades
 * in and lays out every listed box, and a click opens one box: ClickEvent reads the selection step
 * from StageResultUI.instance.selectBoxIndex, then ShowItem loads the dropped icon, slot markers
 * and grade background, applies side effects and advances the step. ShowNoneSelectedItem shows the
 * contents of unpicked boxes in gray. The static flags and SelectedItemButton are shared by all
 * buttons and are reset by callbacks added to StagePropertie.OnUnLoadExcuteOnlyOnce.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Client;
using Server;

public class StageRewardButton : MonoBehaviour
{
    /// <summary>
    /// Shared list of live buttons. A button's index in this list decides its box's x position in
    /// StartSpriteAnimation, and the list is set to null when its last button is destroyed.
    /// </summary>
    public static BetterList<StageRewardButton> stageRewardButtons;
    public static int BoxCount = 3;
    public GameObject effectGetItemPrefab;
    public UITexture uIImageButton; // 아이콘 텍스쳐
    UITexture iconSelected; //선택되었을떄 바뀔 아이콘
    UITexture iconBG; // 보물상자의 배경
    GameObject itemSlotLeft; // 아이템 하나만 담기는 슬롯
    GameObject itemSlotMid; // 아이템 두개가 담기는 슬롯
    GameObject itemSlotRight; // 아이템 한개가 더 담기는 슬롯
    /// <summary>
    /// IsFirstTouched blocks a second first-step pick once a box is opened. IsSecondTouched marks
    /// that the second-step box was opened, so ShowItem does not advance the step again. Both are
    /// static, so they span every button and are reset only by the unload callback.
    /// </summary>
    static bool IsFirstTouched = false;
    static bool IsSecondTouched = false;
    /// <summary>
    /// The button opened most recently. ShowNoneSelectedItem skips it, so its revealed contents are
    /// not replaced by the gray preview.
    /// </summary>
    public static StageRewardButton SelectedItemButton = null;
    /// <summary>
    /// Static, so one info popup is shown at a time across all boxes. It is cleared when the press
    /// is released.
    /// </summary>
    static bool isShowInfo = false;
    /// <summary>
    /// Reward value, truncated to int in ShowItem. It is passed to the item info popup and used as
    /// the experience amount for item 500013.
    /// </summary>
    int additinalInfo;
    int dropItemID;
    GemInventorySlotData gemInventorySlotData;
    InventorySlotData inventorySlotData;
    /// <summary>
    /// Set to true only at the end of ShowItem. It gates OnPress, so the info popup appears only
    /// after this box has been opened.
    /// </summary>
    public bool isOpenedBox = false;

    void OnDestroy() // 각 창이 닫혀도 불림
    {
        // When the list empties it is set to null, so the next Awake starts a fresh list and
        // indexes begin again at 0.
        if (stageRewardButtons != null)
        {
            stageRewardButtons.Remove(this);
            if (stageRewardButtons.size == 0)
            {
                stageRewardButtons.Clear();
                stageRewardButtons = null;
            }
        }
        GHGlobal.Release(uIImageButton);
    }

    void Awake() // 각 창이 생성될때 불림
    {
        // The list is created lazily, and the order of Awake calls sets each button's index and so
        // its layout slot.
        if (stageRewardButtons == null)
        {
            stageRewardButtons = new BetterList<StageRewardButton>();
        }
        stageRewardButtons.Add(this);

        // A texture assigned in the inspector is kept; otherwise the child named Icon is used.
        if (uIImageButton == null)
        {
            uIImageButton = transform.FindChild("Icon").GetComponent<UITexture>(); // 아이템 (보물상자)이미지
        }

        iconSelected = transform.FindChild("IconSeleted").GetComponent<UITexture>(); // 아이템 선택 이미지
        iconBG = transform.FindChild("Background").GetComponent<UITexture>(); // 상자 밑에 배경 이미지
        itemSlotLeft = transform.FindChild("ItemSlotLeftBG").gameObject; // 아이템이 나타날 아이템 슬롯 이미지
        itemSlotMid = transform.FindChild("ItemSlotMidBG").gameObject; // 아이템이 나타날 아이템 슬롯 이미지
        itemSlotRight = transform.FindChild("ItemSlotRightBG").gameObject; // 아이템이 나타날 아이템 슬롯 이미지

        // Boxes start hidden and can't be clicked. The collider is turned on only after the
        // fade-in in AnimatSprite finishes.
        GetComponent<Collider>().enabled = false; //상자내 아이템 충돌처리x
        iconSelected.enabled = false; //상자내 선택 이미지 활성x
        uIImageButton.enabled = false; //UI 아이템 이미지 활성x
        uIImageButton.color = new Color(1, 1, 1, 0); //이미지 알파값 = 0
        isOpenedBox = false; //보물상자 열리지않음
    }

    /// <summary>
    /// Returns a reused button to its unopened state before each appearance. Unlike Awake, it also
    /// hides the background, and ClearUI restores the treasure-box icon and clears dropItemID.
    /// </summary>
    void Init()
    {
        GetComponent<Collider>().enabled = false;
        iconSelected.enabled = false;
        uIImageButton.enabled = false;
        uIImageButton.color = new Color(1, 1, 1, 0);
        iconBG.enabled = false;
        isOpenedBox = false;

        ClearUI();
    }

    void AnimatSprite(float aniTime) // 아이템 보물상자 이미지 애니메이션
    {
        uIImageButton.enabled = true;
        // Fades the color from the alpha 0 set in Init to opaque white over aniTime. Clicks are
        // enabled only after the fade, so a box can't be opened while it is still invisible.
        TweenColor.Begin(gameObject, aniTime, Color.white);
        StartCoroutine(EnableCollider(aniTime));
    }

    IEnumerator EnableCollider(float waitTime) // 아이템 활성
    {
        yield return new WaitForSeconds(waitTime);
        GetComponent<Collider>().enabled = true;
    }

    public static void StartSpriteAnimation(Vector3 basePos)// 보물상자 생성
    {
        for (int i = 0; i < stageRewardButtons.size; i++)
        {
            if (Equals(stageRewardButtons[i].gameObject, null))
                continue;

            StageRewardButton button = stageRewardButtons[i];
            button.Init();              // 한번 생성된 버튼 재사용
            button.gameObject.SetActive(true); // 이벤트 on
            button.AnimatSprite(0.3f);
            // Box i moves to local x = -242 + 95*i and keeps basePos y and z, e.g. i = 0 gives
            // -242 and i = 2 gives -52.
            iTween.MoveToLocal(button.gameObject, new Vector3(-242 + 95 * i, basePos.y, basePos.z), 1f, true); // 보물상자 등장 위치
        }
    }

    void AcquireItemButtonOff() // 아직 쓰이지않는함수
    {
        BoxCollider[] colliders = transform.parent.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider cl in colliders)
        {
            cl.enabled = false;
        }
    }

    public void ClickEvent()
    {
        // A dropItemID of 0 means no reward is known, so the click is ignored and the box stays
        // closed.
        if(StageResultUI.instance.dropItemID == 0)
        {
            Debug.LogWarning("StageResultUI.instance.dropItemID == 0, 아직 서버로부터 응답이 안왔거나 서버가 0을 줬거나");
            return;
        }

        // Counts buttons whose own GameObject is active, skipping null entries. The count is used
        // only in the reset check below.
        int activeSelfRewardBoxCount = 0;

        for (int i = 0; i < stageRewardButtons.size; i++)
        {
            StageRewardButton temp = stageRewardButtons[i];
            if(temp == null || temp.gameObject == null || !temp.gameObject.activeSelf)
                continue;

            ++activeSelfRewardBoxCount;
        }

        // If the step is already 1 and the second box is available but five boxes are active, the
        // step is forced back to 0 and the second-box flag is cleared, so this click is handled as
        // a first pick.
        if(StageResultUI.instance.selectBoxIndex == 1 && StageResultUI.instance.isActiveSecondBox && activeSelfRewardBoxCount == 5)
        {
            StageResultUI.instance.selectBoxIndex = 0;
            StageResultUI.instance.isActiveSecondBox = false;
            Debug.LogWarning("StageResultUI.instance.selectBoxIndex == 1 && StageResultUI.instance.isActiveSecondBox == true && activeSelfRewardBoxCount == 5");
        }

        // Step 0 opens the reward from dropItemID and rewardItemValue with the first drop data.
        // Step 1 opens the cash-stage reward with the second drop data, but only while
        // isActiveSecondBox is set. Any other step value does nothing.
        switch (StageResultUI.instance.selectBoxIndex)
        {
            case 0:
                {
                    if (IsFirstTouched == false)
                    {
                        IsFirstTouched = true;
                        SelectedItemButton = this;
                        // Registers a one-time reset to run on stage unload, so the static flags,
                        // the selected button and the second-box flag do not carry into the next
                        // result screen. StageResultUI.instance is checked before it is used.
                        StagePropertie.OnUnLoadExcuteOnlyOnce.Add(delegate()
                        {
                            IsFirstTouched = false;
                            IsSecondTouched = false;
                            SelectedItemButton = null;
                            if (StageResultUI.instance)
                            {
                                StageResultUI.instance.isActiveSecondBox = false;
                            }
                        });
                        StartCoroutine(ShowItem(StageResultUI.instance.dropItemID, StageResultUI.instance.rewardItemValue, StageResultUI.instance.firstDropGem, StageResultUI.instance.firstDropItem));
                    }
                }
                break;
            case 1:
                {
                    if (StageResultUI.instance.isActiveSecondBox == true)
                    {
                        // The flag is cleared at once, so a second click on this box or any other
                        // box can't open another cash reward.
                        StageResultUI.instance.isActiveSecondBox = false;
                        IsSecondTouched = true;
                        SelectedItemButton = this;
                        StartCoroutine(ShowItem(StageResultUI.instance.cashStageRewardItemID, StageResultUI.instance.cashStageRewardItemValue, StageResultUI.instance.secondDropGem, StageResultUI.instance.secondDropItem));
                    }
                }
                break;
        }
    }

    void OnClick()
    {
        ClickEvent();
    }

    /// <summary>
    /// Holding an opened box shows its item info above it, and releasing it hides the info.
    /// isShowInfo stops repeated press events from reopening the popup.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (!isPressed && isOpenedBox) // When dragging (or reset), we lost the press
        {
            HideItemInfo();
            isShowInfo = false;
        }

        if (isPressed && isOpenedBox)
        {
            if (isShowInfo)
                return;

            ShowItemInfo();
            isShowInfo = true;
        }
    }

    void ShowItemInfo() // 아이템 오픈후 상자터치시 아이템정보 제공
    {
        // Returns for unknown IDs and for gems, so only entries in the item table get a popup.
        if (!GlobalData.instance.itemAttributesMap.ContainsKey(dropItemID) && !GlobalData.instance.gemAttributesMap.ContainsKey(dropItemID)) { return; }
        if (GlobalData.instance.gemAttributesMap.ContainsKey(dropItemID)) { return; }
        if (MiniItemInfo.instance == null) {
            StageUIRoot.instance.ActiveFalseSubCameraPath();
        }
        
        if (GlobalData.instance.itemAttributesMap.ContainsKey(dropItemID))
        {
            MiniItemInfo.instance.ShowItemInfo(dropItemID, true, additinalInfo);
        }

        // Get Y position
        Vector3 pos = transform.localPosition; 
        // Places the popup 60 units above the box in the same local space, e.g. a box at y = -100
        // puts the popup at y = -40.
        pos.y = transform.localPosition.y + 60; 
        MiniItemInfo.instance.transform.localPosition = pos;
    }

    void HideItemInfo()
    {
        MiniItemInfo.instance.HideItemInfo();
    }

    /// <summary>
    /// Reveals the opened box's contents and completes the current selection step. The gem path
    /// reads gemInventorySlotData and the item path reads inventorySlotData. Both are the
    /// parameters here, which hide the fields of the same name.
    /// </summary>
    IEnumerator ShowItem(int dropItemID, long rewardItemValue, GemInventorySlotData gemInventorySlotData = null, InventorySlotData inventorySlotData = null) // 보물상자안에 아이템 보여주기
    {
        this.dropItemID = dropItemID;
        // The reward value is kept as an int for the info popup and for the experience gain below.
        additinalInfo = (int)rewardItemValue;

        // An ID found in neither table still enables the next step button, so the result screen
        // can go on. In that case the box stays unopened and the step does not advance.
        if (GlobalData.instance.itemAttributesMap.ContainsKey(dropItemID) == false && GlobalData.instance.gemAttributesMap.ContainsKey(dropItemID) == false)
        {
            HUDFPS.AddLogS("globalData.itemAttributesMap.ContainsKey(dropItemID) == false ::" + dropItemID);
            Debug.LogWarning("globalData.itemAttributesMap.ContainsKey(dropItemID) == false ::" + dropItemID, transform);
            StageResultUI.instance.EnableNextStepButton();
            yield break;
        }

        GameObject Effect = (GameObject)TG.Instantiate(effectGetItemPrefab,transform.position, Quaternion.identity);
        Effect.transform.parent = transform;
        // Waits 1.5 seconds while the get-item effect plays before the item icon is swapped in.
        yield return new WaitForSeconds(1.5f);


        if (GlobalDataUtil.instance.GetObjectType(dropItemID) == GlobalDataUtil.ObejctType.Gem)
        {
            // A gem's icon name is its IconIndex followed by the shape taken from the slot's
            // iStyle.
            string strIconName = string.Format("{0}{1}", GlobalData.instance.gemAttributesMap[dropItemID].IconIndex, GlobalData.GemInfoAttribute.GetShapeFromiStyle(gemInventorySlotData.iStyle));

            // 아이콘 이미지 
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(strIconName));
            // The asset bundle is made ready first, so TG.GetIcon can find the texture.
            uIImageButton.mainTexture = TG.GetIcon(strIconName); // 상자안에 아이템 넘겨주기
            uIImageButton.shader = StagePropertie.AlphaTest;
            iconSelected.enabled = true;
            iconSelected.shader = StagePropertie.AlphaTest;
            iconBG.enabled = true; // 보물상자 밑에 배경 온
            iconBG.mainTexture = GlobalData.GemInfoAttribute.LoadIconBgByGrade(GlobalData.instance.gemAttributesMap[dropItemID].GemGrade);
        }
        else
        {
            // 아이콘 이미지 
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(GlobalData.instance.itemAttributesMap[dropItemID].IconIndex));
            uIImageButton.mainTexture = TG.GetIcon(GlobalData.instance.itemAttributesMap[dropItemID].IconIndex); // 상자안에 아이템 넘겨주기
            uIImageButton.shader = StagePropertie.AlphaTest;

            // Shows up to three slot markers from the left, mid and right styles, and each marker
            // needs the one before it. They are centered 14 units apart, e.g. three markers sit at
            // x = -14, 0 and 14, two at -7 and 7, and one at 0.
            if(inventorySlotData.leftStyle > 0 )
            {
                itemSlotLeft.SetActive(true);

                if(inventorySlotData.midStyle > 0)
                {
                    itemSlotMid.SetActive(true);

                    if(inventorySlotData.rightStyle > 0)
                    {
                        itemSlotRight.SetActive(true);
                        itemSlotLeft.transform.localPosition = new Vector3(-14f, -32.5f, -3f);
                        itemSlotMid.transform.localPosition = new Vector3(0, -32.5f, -3f);
                        itemSlotRight.transform.localPosition = new Vector3(14f, -32.5f, -3f);
                    }
                    else
                    {
                        itemSlotRight.SetActive(false);
                        itemSlotLeft.transform.localPosition = new Vector3(-7f, -32.5f, -3f);
                        itemSlotMid.transform.localPosition = new Vector3(7f, -32.5f, -3f);
                    }
                }
                else
                {
                    itemSlotMid.SetActive(false);
                    itemSlotRight.SetActive(false);
                    itemSlotLeft.transform.localPosition = new Vector3(0f, -32.5f, -3f);
                }


            }
            else
            {
                itemSlotLeft.SetActive(false);
                itemSlotMid.SetActive(false);
                itemSlotRight.SetActive(false);
            }

            

            iconSelected.enabled = true;
            iconSelected.shader = StagePropertie.AlphaTest;
            iconBG.enabled = true; // 보물상자 밑에 배경 온
            iconBG.mainTexture = TG.LoadIconBgByGrade(GlobalData.instance.itemAttributesMap[dropItemID].Grade); // 보물상자 밑에 배경 온

            //Player Classtype 과 GroupItem Class와 일치 검사
            if (GlobalData.instance.itemAttributesMap[dropItemID].EquipClass != ClassType.PC_Public)
            {
                // If a class-restricted item doesn't match the player's class, an error dialog is
                // shown, except for IDs 500012 and 500013. The reveal goes on in either case.
                if (Player.SelectPlayer.classType != GlobalData.instance.itemAttributesMap[dropItemID].EquipClass)
                {
                    if (dropItemID != 500012 && dropItemID != 500013)
                    {
                        ConfirmUI.ShowOnlyConfirm(GHGlobal.ErrorComfirmCB, GetLoc.Get("에러"), GetLoc.Get("Different Class GroupItem Reward"), Modalable.ModalType.Modal);
                        Debug.LogError("Group Item Reward Error, Different Class Item : " + dropItemID);
                    }
                }
            }

            // 보상 아이템 획득
            if (dropItemID == 500013 && Player.SelectPlayer) // ExpUp Item
            {
                // Adds the truncated reward value to the selected player's experience.
                Player.SelectPlayer.IncreaseExp(additinalInfo);
            }
        }

        // At the cash-stage step, the character data returned by the server overwrites the local
        // class's experience. Level, stamina refresh time and stamina count are updated only when
        // the server level is higher.
        if (StageResultUI.instance.selectBoxIndex == 1)
        {
            CHARACTER.ENTITY_STAMINA serverCharacter = StageResultUI.instance.GetCashStageRewardCharacterLevelUpStamina();
            if (serverCharacter != null)
            {
                ClassAttribute clientCharcter = null;

                if(!GHGlobal.classAttributeMap.ContainsKey((ClassType)serverCharacter.cid) && GHGlobal.ShowDebugLog)Debug.Log(string.Format("{0}, {1}", GHGlobal.classAttributeMap.Count,serverCharacter.cid));

                if (GHGlobal.classAttributeMap.ContainsKey((ClassType)serverCharacter.cid))
                {
                    clientCharcter = GHGlobal.classAttributeMap[(ClassType)serverCharacter.cid];
                    clientCharcter.Exp = serverCharacter.iExp;
                    if (clientCharcter.Level < serverCharacter.nLev)
                    {
                        clientCharcter.Level = serverCharacter.nLev;
                        clientCharcter.LastRefreshStaminaTime = TG.GetDateTimeFromSystemTime(serverCharacter.timeLastRefreshStamina);
                        clientCharcter.StageStaminaCount = serverCharacter.nStamina;
                    }
                }
            }
        }

        yield return new WaitForSeconds(1f);

        StageResultUI.instance.SetUnselectButton();

        // After the first pick, the bonus button is shown and the step moves to 1, and an unload
        // callback is added that resets the step to 0. After the second pick neither happens, so
        // the step stays at 1.
        if (IsSecondTouched==false)
        {
            StageResultUI.instance.ShowBonusItemSelectButton();
            StageResultUI.instance.selectBoxIndex++;
            StagePropertie.OnUnLoadExcuteOnlyOnce.Add(delegate()
            {
                SelectedItemButton = null;

                StageResultUI.instance.selectBoxIndex = 0;
            });
        }
        // The box is marked opened only now, so press-and-hold info works only after the whole
        // reveal has run.
        isOpenedBox = true;

        StageResultUI.instance.EnableNextStepButton();
    }

    /// <summary>
    /// Previews a box that was not picked: it stores the reward data in this button's fields and
    /// loads the icon tinted gray.
    /// </summary>
    public void ShowNoneSelectedItem(int dropItemID, int additinalInfo, GemInventorySlotData _gemInventorySlotData = null, InventorySlotData _inventorySlotData = null) // 보물상자 이미지 (선택되기전)
    {
        if (SelectedItemButton != this)
        {
            this.dropItemID = dropItemID;
            this.additinalInfo = additinalInfo;
            gemInventorySlotData = _gemInventorySlotData;
            inventorySlotData = _inventorySlotData;

            // For unknown IDs the data stays stored, but no visuals are set.
            if (GlobalData.instance.itemAttributesMap.ContainsKey(dropItemID) == false && GlobalData.instance.gemAttributesMap.ContainsKey(dropItemID) == false)
            {
                if (GHGlobal.ShowDebugLog)Debug.Log(dropItemID); 
                return;
            }

            if (GlobalDataUtil.instance.GetObjectType(dropItemID) == GlobalDataUtil.ObejctType.Gem)
            {
                string strIconName = string.Format("{0}{1}", GlobalData.instance.gemAttributesMap[dropItemID].IconIndex, GlobalData.GemInfoAttribute.GetShapeFromiStyle(gemInventorySlotData.iStyle));
                // The icon loads in a coroutine run on BundleManager.instance rather than on this
                // button.
                BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(uIImageButton, strIconName));
                uIImageButton.shader = StagePropertie.AlphaTest;
                uIImageButton.color = Color.gray;
                iconBG.enabled = true; // 보물상자 밑에 배경 온
                iconBG.mainTexture = GlobalData.GemInfoAttribute.LoadIconBgByGrade(GlobalData.instance.gemAttributesMap[dropItemID].GemGrade); // 보물상자 밑에 배경 온

            }
            else
            {
                // Uses the same left, mid and right slot layout as ShowItem.
                if (inventorySlotData.leftStyle > 0)
                {
                    itemSlotLeft.SetActive(true);

                    if (inventorySlotData.midStyle > 0)
                    {
                        itemSlotMid.SetActive(true);

                        if (inventorySlotData.rightStyle > 0)
                        {
                            itemSlotRight.SetActive(true);
                            itemSlotLeft.transform.localPosition = new Vector3(-14f, -32.5f, -3f);
                            itemSlotMid.transform.localPosition = new Vector3(0, -32.5f, -3f);
                            itemSlotRight.transform.localPosition = new Vector3(14f, -32.5f, -3f);
                        }
                        else
                        {
                            itemSlotRight.SetActive(false);
                            itemSlotLeft.transform.localPosition = new Vector3(-7f, -32.5f, -3f);
                            itemSlotMid.transform.localPosition = new Vector3(7f, -32.5f, -3f);
                        }
                    }
                    else
                    {
                        itemSlotMid.SetActive(false);
                        itemSlotRight.SetActive(false);
                        itemSlotLeft.transform.localPosition = new Vector3(0f, -32.5f, -3f);
                    }


                }
                else
                {
                    itemSlotLeft.SetActive(false);
                    itemSlotMid.SetActive(false);
                    itemSlotRight.SetActive(false);
                }

                BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(uIImageButton, GlobalData.instance.itemAttributesMap[dropItemID].IconIndex));
                uIImageButton.shader = StagePropertie.AlphaTest;
                uIImageButton.color = Color.gray;
                iconBG.enabled = true; // 보물상자 밑에 배경 온
                iconBG.mainTexture = TG.LoadIconBgByGrade(GlobalData.instance.itemAttributesMap[dropItemID].Grade); // 보물상자 밑에 배경 온
                iconBG.shader = StagePropertie.AlphaTest;
            }

        }
    }

    /// <summary>
    /// Returns a reused box to its closed look. The treasure-box texture is reloaded with the
    /// current shader, and the white tint that the gray preview changed is restored.
    /// </summary>
    internal void ClearUI()
    {
        //보상아이템을 담는 이미지 모두 false
        itemSlotLeft.SetActive(false);
        itemSlotMid.SetActive(false);
        itemSlotRight.SetActive(false);

        //보물 상자 이미지 원래대로
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(uIImageButton, "iconTreasureBox", uIImageButton.shader));
        uIImageButton.color = Color.white;

        //배경 이미지도 false
        iconBG.enabled = false;

        isOpenedBox = false;
        dropItemID = 0;
    }
}
