/*
 * Hero selection window, opened in a tutorial mode or a change-hero mode. Both entry points
 * register the window for unloading and call InitUI, which caches child objects once, records the
 * UIDs of currently selected classes and shows a class. Each MessageSelect method fills the name,
 * description and portrait, then UpdateClassInfo updates selection flags and marks. ChangeHero
 * commits the shown class, finds the old and new character UIDs against the recorded set and
 * notifies the server. MessageClose, registered on the UI close stack in OnEnable, restores the
 * class shown at opening.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Placement of the singleton window: parent anchor path, prefab name and local position.
/// </summary>
public class ChangeCharacterAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; } }

    public override string PrefabName { get { return "ChangeCharacter"; } }

    public override MessageVector3 LocalPosition { get { return new MessageVector3(0 , 0 , -136.3767f); } }
}


public class ChangeCharacter : GHSingleton<ChangeCharacter, ChangeCharacterAttribute>
{
    /// <summary>
    /// Chooses button texts, close-button visibility and which class is shown first.
    /// </summary>
    private enum Mode
    {
        Tutorial = 0,
        ChangeCharacter = 1,
    }



    
    public Server.ClassType tempSelectCharacter;
    GHGlobal gHGlobal;

    TextMesh selectCharactorName;
    TextMesh selectCharactorExplanation;
    UITexture selectCharactorTexture;

    TextMesh selectButtonText;
    GameObject btnClose;
    GameObject btnSelect;






    /// <summary>
    /// One selection mark per class, filled by SettingPrefabs for Warrior, Archer and Magician
    /// only.
    /// </summary>
    public Dictionary<Server.ClassType, CharacterSelectMark> selectionMarks = new Dictionary<Server.ClassType, CharacterSelectMark>();

    public long lastSelectCharacterUID;
    Mode changeCharacterMode;
    bool isTutorial = false;

    /// <summary>
    /// UIDs of classes marked selected when InitUI ran; ChangeHero compares against it to find
    /// which character was replaced.
    /// </summary>
    BetterList<long> openSelectCharacterUIDs = new BetterList<long>();


    bool isSettingPrefabs = false;

    /// <summary>
    /// Class shown when the window opened in change mode, restored by MessageClose.
    /// </summary>
    Server.ClassType BeforeClassType;

    /// <summary>
    /// Passing true includes inactive children, so every child InventoryAvata is initialized.
    /// </summary>
    void Awake()
    {
        TG.FirstExcuteLog("Select Hunter UI Init");

        InventoryAvata[] avatas = this.transform.GetComponentsInChildren<InventoryAvata>(true);

        foreach (InventoryAvata item in avatas)
        {
            item.InitInstance();
        }
    }


    /// <summary>
    /// Lookups by fixed child names; if a path does not match the prefab, FindChild returns null
    /// and the GetComponent call on it throws.
    /// </summary>
    void SettingPrefabs()
    {
        selectionMarks[Server.ClassType.PC_Warrior] = transform.FindChild("PC_Warrior").GetComponent<CharacterSelectMark>();
        selectionMarks[Server.ClassType.PC_Archer] = transform.FindChild("PC_Archer").GetComponent<CharacterSelectMark>();
        selectionMarks[Server.ClassType.PC_Magician] = transform.FindChild("PC_Magician").GetComponent<CharacterSelectMark>();

        selectCharactorName = transform.FindChild("SelectCharactorName").GetComponent<TextMesh>();
        selectCharactorExplanation = transform.FindChild("SelectCharactorExplanation").GetComponent<TextMesh>();
        selectCharactorTexture = transform.FindChild("SelectCharactorTexture").GetComponent<UITexture>();

        selectButtonText = transform.FindChild("Button/Text").GetComponent<TextMesh>();

        btnClose = transform.FindChild("BtnClose").gameObject;
        btnSelect = transform.FindChild("Button").gameObject;
    }

    public void InitInTutorial()
    {
        changeCharacterMode = Mode.Tutorial;
        StagePropertie.RegisteUnload(this);
        InitUI();

        StartCoroutine(Only_confirm_tutorial());

    }

    /// <summary>
    /// Shows a short free-change notice one second after the tutorial window opens, for two seconds
    /// at a fixed offset.
    /// </summary>
    IEnumerator Only_confirm_tutorial()
    {
        yield return new WaitForSeconds(1f);

        GHSingleton<ShortTimeMessage, ShortTimeMessageAttribute>.instance.Init(GetLoc.Get("_Hunter_Free_Change"), new Vector3(0, -170, 0), 2f);
    }

    public void InitInChangeCharacter()
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("SelectInitCharacter");

        changeCharacterMode = Mode.ChangeCharacter;

        StagePropertie.RegisteUnload(this);

        InitUI();
    }

    void OnEnable()
    {
        GHGlobal.UIScaleTween(this.gameObject);

        // Keyed by this object's instance ID so OnDisable removes the same entry; closing through
        // the stack calls MessageClose.
        GHGlobal.UICloser closer = new GHGlobal.UICloser(this.gameObject.GetInstanceID());

        closer.closeFn = MessageClose;

        closer.tr = this.transform;

        GHGlobal.PushUiCloserStack(closer);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());
    }

    void InitUI()
    {
        if (!isSettingPrefabs)
        {
            SettingPrefabs();

            isSettingPrefabs = true;
        }

        if(openSelectCharacterUIDs != null)
        {
            // Emptied and refilled on every open so it reflects the selection at this moment.
            openSelectCharacterUIDs.Release();
        }


        foreach(var item in GHGlobal.instance.classAttributes)
        {
            if(item.IsSelect)
            {
                openSelectCharacterUIDs.Add(item.characterUID);
            }
        }


        gHGlobal = GHGlobal.instance;
        // Tutorial mode adds a fresh entry for each of the three classes to the global list. It
        // shows Warrior and then hides the select button that UpdateClassInfo has just turned on.
        if (changeCharacterMode == Mode.Tutorial)
        {
            isTutorial = true;

            GHGlobal.instance.classAttributes.Add(new Client.ClassAttribute(Server.ClassType.PC_Warrior));
            GHGlobal.instance.classAttributes.Add(new Client.ClassAttribute(Server.ClassType.PC_Archer));
            GHGlobal.instance.classAttributes.Add(new Client.ClassAttribute(Server.ClassType.PC_Magician));

            transform.FindChild("Button/Text").GetComponent<TextMesh>().text = GetLoc.Get("다음 단계");
            transform.FindChild("Button/Icon").GetComponent<UISprite>().spriteName = "iconArrowB";
            transform.FindChild("Button/Icon").GetComponent<UISprite>().MakePixelPerfect();

            btnClose.SetActive(false);

            MessageSelectWarrior();
            btnSelect.SetActive(false);
        }

        // Change mode starts from the class already chosen in the castle menu; any type other than
        // Archer or Magician shows Warrior.
        if (changeCharacterMode == Mode.ChangeCharacter)
        {
            gHGlobal.userInfo.startCharacterClassType = MenuMainCastle.SelectCharacterType;
            btnClose.SetActive(true);
            switch (MenuMainCastle.SelectCharacterType)
            {
                case Server.ClassType.PC_Archer:
                    BeforeClassType = MenuMainCastle.SelectCharacterType;
                    MessageSelectArcher();
                    break;
                case Server.ClassType.PC_Magician:
                    BeforeClassType = MenuMainCastle.SelectCharacterType;
                    MessageSelectMagician();
                    break;
                default:
                    BeforeClassType = MenuMainCastle.SelectCharacterType;
                    MessageSelectWarrior();
                    break;
            }
        }
    }

    /// <summary>
    /// Shows setClassType as the pending choice. It labels the button by mode, enables its collider
    /// and marks only that class selected in classAttributeMap. Each avatar's mark becomes Lock,
    /// CurrentSelectPlayer or NoneSelect.
    /// </summary>
    void UpdateClassInfo( Server.ClassType setClassType)
    {
        this.btnSelect.SetActive(true);

        this.tempSelectCharacter = setClassType;

        if (changeCharacterMode == Mode.Tutorial)
        {
            this.selectButtonText.text = GetLoc.Get("다음 단계");
        }
        else
        {
            this.selectButtonText.text = GetLoc.Get("영웅 교체");
        }

        this.selectButtonText.transform.parent.GetComponent<Collider>().enabled = true;

        if (gHGlobal && gHGlobal.userInfo != null)
        {
            // Records MenuMainCastle.SelectCharacterType, the committed class, not setClassType.
            gHGlobal.userInfo.startCharacterClassType = MenuMainCastle.SelectCharacterType;
        }

        // Marks the committed class first; the loop below then overwrites the flag for every class
        // from PC_Warrior to PC_Magician.
        if(GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType))
        {
            GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].IsSelect = true;
        }

        // Walks the enum by adding 1, so it covers every value from PC_Warrior to PC_Magician
        // inclusive.
        for (Server.ClassType classType = Server.ClassType.PC_Warrior; Server.ClassType.PC_Magician + 1 > classType; classType += 1)
        {
            if (GHGlobal.classAttributeMap.ContainsKey(classType))
            {
                // Exactly the class being shown is marked selected; the others are
                // cleared.
                GHGlobal.classAttributeMap[classType].IsSelect = ((classType == setClassType));
            }
        }


        foreach (var item in InventoryAvata.inventoryAvataMap.Values)
        {
            int itemID = MenuStateUI.ClassTypeToItemID(item.classType);

            // Avatars whose class maps to item ID 0 get no mark update.
            if (itemID == 0)
            {
                continue;
            }

            if(!GlobalData.instance.itemAttributesMap.ContainsKey(itemID))
            {
                Debug.LogError("GlobalData.instance.itemAttributesMap.ContainsKey( itemID ) == false):: " + itemID);
            }

            GlobalData.NormalItemAttribute attr = GlobalData.instance.itemAttributesMap[itemID];
         
            
            item.Refresh(isTutorial);

            // Register 0 locks the mark whatever the selection.
            if (attr.Register == 0)
            {
                selectionMarks[item.classType].SetState(CharacterSelectMark.SelectMarkState.Lock);
                continue;
            }


            if (item.classType == this.tempSelectCharacter)
            {
                selectionMarks[item.classType].SetState(CharacterSelectMark.SelectMarkState.CurrentSelectPlayer);
            }
            else
            {
                selectionMarks[item.classType].SetState(CharacterSelectMark.SelectMarkState.NoneSelect);
            }
        }
    }


    void MessageSelectWarrior()
    {
        this.selectCharactorName.text = GetLoc.Get("워리어");
        this.selectCharactorExplanation.text = GetLoc.Get("영웅선택_워리어");
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.selectCharactorTexture, "Icon_WarriorB"));
        this.UpdateClassInfo(Server.ClassType.PC_Warrior);
    }


    void MessageSelectArcher()
    {
        int itemID = MenuStateUI.ClassTypeToItemID(Server.ClassType.PC_Archer);
        this.selectCharactorName.text = GetLoc.Get("아처");

        this.selectCharactorExplanation.text = GetLoc.Get("영웅선택_아처");
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.selectCharactorTexture, "Icon_ArcherB"));
        this.UpdateClassInfo(Server.ClassType.PC_Archer);
    }


    void MessageSelectMagician()
    {
        int itemID = MenuStateUI.ClassTypeToItemID(Server.ClassType.PC_Magician);
        this.selectCharactorName.text = GetLoc.Get("위자드");
        this.selectCharactorExplanation.text = GetLoc.Get("영웅선택_소서리스");
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.selectCharactorTexture, "Icon_MagicianB"));
        this.UpdateClassInfo(Server.ClassType.PC_Magician);
    }

    /// <summary>
    /// Commits tempSelectCharacter. With one class selected at a time, replaseUID is the character
    /// selected at open but no longer, and selectUID is the newly selected one. For example,
    /// opening with Warrior UID 11 selected and choosing Archer UID 12 gives 11 and 12. Either
    /// stays 0 when no match exists. The server message and scene rebuild happen only once
    /// initLoginData is set.
    /// </summary>
    void ChangeHero()
    {
        GHSingleton<ShortTimeMessage, ShortTimeMessageAttribute>.instance.Close();

        MenuMainCastle.SelectCharacterType = tempSelectCharacter;

        // When the current tutorial step is title_change_hero, choosing a hero marks its condition
        // complete.
        if(TutorialProcess.instance != null && TutorialProcess.instance.currentStep.Index ==  (int)Tutorial_Step.title_change_hero)
        {
            TutorialProcess.instance.CompleteCondition = true;
        }


        long replaseUID = 0;
        long selectUID = 0;
        foreach(var item in GHGlobal.instance.classAttributes)
        {
            if(item.IsSelect)
            {
                if(openSelectCharacterUIDs.Contains(item.characterUID) == false)
                {
                    selectUID = item.characterUID;
                }
            }
            else
            {
                if (openSelectCharacterUIDs.Contains(item.characterUID))
                {
                    replaseUID = item.characterUID;
                }
            }
        }




        if (gHGlobal.initLoginData)
        {
            gHGlobal.userInfo.startCharacterClassType = MenuMainCastle.SelectCharacterType;
            ServerMessage.instance.SendChangeSelectCharacter(replaseUID , selectUID, (short)MenuMainCastle.SelectCharacterType);
            MenuMainCastle.instance.InitSceneCharacter();
        }



        GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());


        this.gameObject.SetActive(false);

        // Every live gem button is redrawn after the change.
        if (GHGemButtonUI.gHGemButtonUIs != null)
        {
            for (int i = 0; i < GHGemButtonUI.gHGemButtonUIs.size; ++i)
            {
                if (GHGemButtonUI.gHGemButtonUIs[i])
                {
                    GHGemButtonUI.gHGemButtonUIs[i].RefreshUI(true);
                }
            }
        }
    }


    /// <summary>
    /// Cancels: re-shows the class recorded at opening, which also resets the selection flags, then
    /// hides the window.
    /// </summary>
    void MessageClose()
    {
        this.UpdateClassInfo(BeforeClassType);
        this.gameObject.SetActive(false);
    }
}
