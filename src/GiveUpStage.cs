/*
 * A give-up confirmation dialog that reports the player's choice as Yes or No to a caller-supplied
 * callback. Init shows it and picks a panel: if the stage holds guardian entries, it clones up to
 * five icons; otherwise it shows the default text. Confirm, Cancle, or a close through the shared
 * UI closer stack each call the callback and then Close. Close resets the menu and queues
 * ExcuteHide on GHGlobal's main-thread list, which destroys the clones and deactivates the object.
 * InitInstance must run before Init, because Init and Live_GiveUpStageObj use m_go.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiveUpStage : MonoBehaviour
{
    private delegate void ExcuteFn(ConfirmUI.QueryType quaryType);
    public  static GiveUpStage instance;

    UnityEngine.GameObject defaultGiveup;
    UnityEngine.GameObject giveUpMonster;
    /// <summary>
    /// It stays hidden and serves only as the template that ShowTakeGuardian clones.
    /// </summary>
    UnityEngine.GameObject originalGuardianIcon; //원본 아이콘

    /// <summary>
    /// One slot per shown icon, refilled on each ShowTakeGuardian and emptied of live objects by
    /// DestroyBox.
    /// </summary>
    GameObject[] guardianIcons = new GameObject[5];
    GameObject m_go;


    ConfirmUI.ExcuteFn excuteFunction;

    /// <summary>
    /// Set after the first InitPrefab, so later Init calls skip the FindChild lookups.
    /// </summary>
    bool initPrefab = false;

    public bool Live_GiveUpStageObj ()
    {
        if (m_go.activeSelf)
        {
            return true;
        }

        return false;
    }

    ConfirmUI.ExcuteFn ExcuteFunction
    {
        get
        {
            return excuteFunction;
        }
        set
        {
            excuteFunction = value;
        }
    }

    public void InitInstance()
    {
        instance = this;
        m_go = gameObject;
    }

    void OnDestroy()
    {
        instance = null;
    }

    void OnEnable()
    {
        // The closer is keyed by this object's instance ID, and OnDisable removes that same key;
        // because its close action is Cancle, closing through the stack answers No.
        GHGlobal.UICloser thisCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        thisCloser.closeFn = Cancle;
        thisCloser.tr = transform;
        GHGlobal.PushUiCloserStack(thisCloser);
    }

    void OnDisable()
    {
        GHGlobal.instance.uICloserStack.Remove(gameObject.GetInstanceID());
    }

    private void InitPrefab()
    {
        if (!initPrefab)
        {
            defaultGiveup			= transform.FindChild("DefaultGiveUp").gameObject;
            giveUpMonster			= transform.FindChild("GiveUpMonster").gameObject;
            originalGuardianIcon	= transform.FindChild("GiveUpMonster/TakeGuardian/GuardianIcon").gameObject;
            initPrefab = true;
        }
    }


    public void Init(ConfirmUI.ExcuteFn excuteFn)
    {
        StagePropertie.RegisteUnload(this, false, null);
        InitPrefab();
        m_go.SetActive(true);
        ExcuteFunction = excuteFn;

        UIManager.instance.SetCurrentMenu(UIManager.MenuType.GiveUp);

        // Each getGuardianID entry maps a guardian ID to a count, and any entry at all selects the
        // monster panel.
        if (GHStage.instance.getGuardianID.Count > 0)
        {
            ShowGiveUpMonster();
        }	
        else
        {
            ShowDefaultGiveup();
        }
        originalGuardianIcon.SetActive(false);
    }

    void ShowGiveUpMonster()
    {
        giveUpMonster.SetActive(true);
        defaultGiveup.SetActive(false);
        ShowTakeGuardian();
    }

    void ShowDefaultGiveup()
    {
        defaultGiveup.SetActive(true);
        giveUpMonster.SetActive(false);
    }

    void ShowTakeGuardian()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("획득한 몬스터 표시");
        //- 뿌려주기
        int index = 0;
        // Each ID is repeated by its count, up to five slots; for example, {7:2, 9:1} gives
        // 7,7,9,0,0 with index 3, and a 0 slot stays empty.
        int[] idArray = new int[5];
        foreach (KeyValuePair<int , int> item in GHStage.instance.getGuardianID)
        {
            for(int i = 0; i < item.Value; i ++)
            {
                idArray[index] = item.Key;

                index++;
                if (index == 5)
                    break;
            }

            if (index == 5)
                break;
        }
    
        // The fewer icons there are, the larger the offset; five icons use 0.
        float startXPos = 0;
        int colCount = index;
        switch(colCount)
        {
            case 1:
                { 
                    startXPos = 196;
                }
                break;

            case 2:
                {
                    startXPos = 148;
                }
                break;

            case 3:
                {
                    startXPos = 96;
                }
                break;

            case 4:
                {   
                    startXPos = 48;
                }
                break;

            default:
                startXPos = 0;
                break;
            }


        // All five clones are made even for empty slots, but only slots with a nonzero ID get a
        // UITexture, whose icon loads asynchronously in a BundleManager coroutine.
        for (int GuardianCount = 0; GuardianCount < 5; GuardianCount++)
        {			
		    guardianIcons[GuardianCount] = (GameObject)TG.Instantiate(originalGuardianIcon);

            if (idArray[GuardianCount] != 0)
            {
                // The guardian ID resolves to a monster attribute, whose Id keys
                // monsterAttributeMap to find the icon index.
                int monsterIndex = GlobalData.GetMonsterAttributeByGuardianID(idArray[GuardianCount]).Id;
                UITexture monsterTexture = guardianIcons[GuardianCount].AddComponent<UITexture>();
			
                BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(monsterTexture, GlobalData.instance.monsterAttributeMap[monsterIndex].IconIndex, StagePropertie.AlphaTest, false));
            }
            guardianIcons[GuardianCount].transform.parent = originalGuardianIcon.transform.parent;
            // Each icon sits 96 units right of the previous one; with two icons, x is the template
            // x plus 148 and plus 244.
            Vector3 ChangeLocalPos = originalGuardianIcon.transform.localPosition + new Vector3(startXPos + GuardianCount * 96, 0, 0);

            guardianIcons[GuardianCount].transform.localPosition = ChangeLocalPos;
            guardianIcons[GuardianCount].transform.localScale = new Vector3(88 , 88, 1);
            guardianIcons[GuardianCount].SetActive(true);
        }

        if (GHGlobal.ShowDebugLog)
            Debug.Log(string.Format("startXPos = {0}, originalGuardianIcon.transform.localPosition.x={1}", startXPos, originalGuardianIcon.transform.localPosition.x));
    }



    /// <summary>
    /// Called from ExcuteHide, so the next ShowTakeGuardian does not leave earlier clones behind
    /// when it overwrites the array.
    /// </summary>
    void DestroyBox()
    {
        if(guardianIcons != null)
        {
        
            for (int i = 0; i < guardianIcons.Length; i++ )
            {
                if (guardianIcons[i] != null)
                {
                    Destroy(guardianIcons[i].gameObject);
                }
            }
        }
    }

    void Confirm()
    {
        if (ExcuteFunction != null)
            ExcuteFunction(ConfirmUI.QueryType.Yes);

        Close();
    }

    public void Cancle()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log(ExcuteFunction.Method);
        if (ExcuteFunction != null)
            ExcuteFunction(ConfirmUI.QueryType.No);

        Close();
    }

    void Close()
    {
        UIManager.instance.SetCurrentMenu(UIManager.MenuType.Menu);
        // Hiding is deferred: ExcuteHide runs later, when GHGlobal processes mainThreadExcuteFn,
        // not during this call.
        GHGlobal.instance.mainThreadExcuteFn.Add(ExcuteHide);
    }

    void ExcuteHide()
    {
        // Unity's overloaded == makes a destroyed component compare equal to null, which covers
        // destruction before the queued call runs.
        if (this == null)
        {
            return;
        }

        // object.Equals skips Unity's null overload, so this catches only an m_go that
        // InitInstance never assigned.
        if (object.Equals(m_go, null))
        {
            return;
        }
        DestroyBox();
        gameObject.SetActive(false);
    }

}
