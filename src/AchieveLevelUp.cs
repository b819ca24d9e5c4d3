using UnityEngine;
using Client;
using Server;

public class AchieveLevelUpAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
#if UNITY_ANDROID
        get { return GHSingletonAttribute.ContentsUI2_RightAnchor; }
#else
        get { return GHSingletonAttribute.ContentsUI2_WideRightAnchor; }
#endif
    }
    public override string PrefabName
    {
        get { return "AchieveLevelUp"; }
    }
    public override MessageVector3 LocalPosition
    {
        get { return new Vector3(0f, 0f, -689.1428f); }
    }
    public override bool InitActiveState { get { return false; } }
}

public class AchieveLevelUp : GHSingleton<AchieveLevelUp, AchieveLevelUpAttribute>
{
    private UITexture iconWarrior;
    private UITexture iconArcher;
    private UITexture iconSorceress;

    private GameObject originBox;

    private GlobalData.AchieveLevelUpInfo[] achieveLevelUpDatas;

    private BetterList<AchieveLevelUpBox> achieveItemList = new BetterList<AchieveLevelUpBox>();

    private ClassType currentClassType = ClassType.PC_Public;

    private bool initPrefab = false;


    private void Destroy()
    {
        instance = null;
        DestroyItemBox();
    }

    void OnEnable()
    {
        GHGlobal.PushUiCloserStack(new GHGlobal.UICloser(gameObject.GetInstanceID()) { closeFn = MessageClose, tr = transform });
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    public void MessageClose()
    {
        DestroyItemBox();
        gameObject.SetActive(false);
    }

    private void SettingPrefab()
    {
        if (initPrefab == false)
        {
            iconWarrior = transform.Find("UI/HunterIcon/Warrior").GetComponent<UITexture>();
            iconArcher = transform.Find("UI/HunterIcon/Archer").GetComponent<UITexture>();
            iconSorceress = transform.Find("UI/HunterIcon/Sorceress").GetComponent<UITexture>();

            originBox = transform.Find("UI/BoxOrigin").gameObject;
        }
    }

    public void Init()
    {
        if(GameObject.Find("MenuBtnUI/Camera/Panel/CenterAnchor/BtnAchieveLevelUp") != null)
        {
            GameObject.Find("MenuBtnUI/Camera/Panel/CenterAnchor/BtnAchieveLevelUp").gameObject.SetActive(false);
        }

        GHGlobal.needAchieveLevelUpAlarm = false;

        SettingPrefab();
        InitStart();

        if (go == null)
        {
            return;
        }

        SetAchieveData();

        currentClassType = GHGlobal.SelectPlayerType;

        SetClass(currentClassType);

        GHGlobal.UIScaleTween(this.gameObject);

        this.gameObject.SetActive(true);
    }

    private void DestroyItemBox()
    {
        if (achieveItemList != null)
        {
            foreach (AchieveLevelUpBox box in achieveItemList)
            {
                box.MessageCloseItemInfo();

                if (box != null)
                {
                    GameObject.Destroy(box.gameObject);
                }
            }
            achieveItemList.Release();
        }
    }

    private void SetClass(ClassType _type)
    {
        switch (_type)
        {
            case ClassType.PC_Warrior:
                iconWarrior.mainTexture = TG.GetIcon("Icon_WarriorB");
                iconArcher.mainTexture = TG.GetIcon("Icon_ArcherG");
                iconSorceress.mainTexture = TG.GetIcon("Icon_MagicianG");
                break;
            case ClassType.PC_Archer:
                iconWarrior.mainTexture = TG.GetIcon("Icon_WarriorG");
                iconArcher.mainTexture = TG.GetIcon("Icon_ArcherB");
                iconSorceress.mainTexture = TG.GetIcon("Icon_MagicianG");
                break;
            case ClassType.PC_Magician:
                iconWarrior.mainTexture = TG.GetIcon("Icon_WarriorG");
                iconArcher.mainTexture = TG.GetIcon("Icon_ArcherG");
                iconSorceress.mainTexture = TG.GetIcon("Icon_MagicianB");
                break;
        }

        DestroyItemBox();

        float boxSpaceSize = 98;
        float boxPosY = 180;

        if (GlobalData.instance.achieveLevelUpInfoMap.ContainsKey(_type) == true)
        {
            for (int i = 0; i < GlobalData.instance.achieveLevelUpInfoMap[_type].Count; i++)
            {
                GameObject go = TG.Instantiate(originBox, true);
                go.name = originBox.name + i;
                go.transform.parent = originBox.transform.parent;
                go.transform.localPosition = new Vector3(-66, -boxSpaceSize * i + boxPosY, 0);
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                AchieveLevelUpBox box = go.GetComponent<AchieveLevelUpBox>();
                box.Init(GlobalData.instance.achieveLevelUpInfoMap[_type][i], _type, i);
                achieveItemList.Add(box);
            }
        }
    }

    private void MessageBtnWarrior()
    {
        SetClass(ClassType.PC_Warrior);
    }

    private void MessageBtnArcher()
    {
        SetClass(ClassType.PC_Archer);
    }

    private void MessageBtnMagician()
    {
        SetClass(ClassType.PC_Magician);
    }

    private void SetAchieveData()
    {
        achieveLevelUpDatas = GlobalData.instance.AchieveLevelUpDatas;

        for (int i = 0; i < achieveLevelUpDatas.Length; i++)
        {
            switch (achieveLevelUpDatas[i].ClassType)
            {
                case ClassType.PC_Warrior:

                    break;
                case ClassType.PC_Archer:

                    break;
                case ClassType.PC_Magician:

                    break;
                case ClassType.PC_Public:

                    break;
            }
        }
    }

    GameObject go;
    private void InitStart()
    {
        go = this.gameObject;

        StagePropertie.OnUnLoadExcuteOnlyOnce.Add(() =>
        {
            if (go == null)
            {
                return;
            }
            StopAllCoroutines();
            this.MessageClose();
        });
    }

    private void MessageConfirm()
    {
        MenuBtnUI.instance.RefreshMenuTopAlarmBtn();

        gameObject.SetActive(false);
    }
}
