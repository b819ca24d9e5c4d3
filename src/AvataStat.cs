using UnityEngine;

public class AvataStat : Player
{
	void Start()	// Use this for initialization
	{

	}
	
	void Awake()
	{
		// Cached in Awake so it is ready before InitUpgradeValueAvata reads the level.
		gHGlobal = GHGlobal.instance;
	}
	
	void Update()	// Update is called once per frame
	{
	}

    protected override void OnDestroy()
    {
    }

    /// <summary>
    /// 지정된 전투 타입에 대한 레벨의 업그레이드 데이터로 아바타의 수치들을 초기화 합니다.
    /// </summary>
    /// <param name="classType">Class type.</param>
	internal void InitUpgradeValueAvata(Server.ClassType classType)
	{
		// Stored before the attribute lookup so the base class sees the same class type the level
		// is read for.
		this.classType = classType;
		
		GlobalData.PlayerData playerData = GlobalData.instance.playerDataMap[classType];
		playerAttribute = playerData.playerAttributeMap[gHGlobal.GetLevel(classType)];
		
		// Runs only after playerAttribute is set, since the upgrade values are derived from it.
		InitUpgradeValue(null);
	}
}
