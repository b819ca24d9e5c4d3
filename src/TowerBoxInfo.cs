/*
 * Represents one tower floor box. Init binds the child widgets, fetches the floor's monster and
 * prop data by ClientID, and marks the floor cleared when any under-prison user record has the
 * same ClientID. The clear flag chooses the door and icon sprites here and in SetIcon. A click
 * passes all the floor data, this box and the flag to TowerFloorInfo.
 */
using UnityEngine;
/// <summary>
/// 타워의 각층을 나타낼 배열들을 처리하는 부분 
/// </summary>
public class TowerBoxInfo : MonoBehaviour
{
	public GlobalData.TowerInfoAttribute boxFloorInfo;
	public GlobalData.TowerMonsterAttribute boxFloorMonstersInfo;
	public GlobalData.TowerPropAttribute boxFloorPropsInfo;

	Transform	m_ImageObj;
	UILabel		m_Label;
	UISprite    m_Sprite;
	UISprite      m_door;
	bool isClear;

	private void SettingPrefab()
	{
		m_ImageObj =				transform.Find("Image");
		m_Label =	transform.Find("Image/Text").GetComponent<UILabel>();
		m_Sprite =	transform.Find("Image/Icon").GetComponent<UISprite>();
		m_door = transform.Find("Image/DoorIcon").GetComponent<UISprite>();
	}
	/// <summary>
	/// 문 아이콘의 위치
	/// </summary>
	/// <returns></returns>
	public Vector3 GetDoorIconPosition()
	{
		return m_door.transform.position;
	}
	public float PublishYSize()
	{
		// Height as the product of the Image scale y and the Icon's local scale y.
		return m_ImageObj.localScale.y * m_Sprite.transform.localScale.y;
	}
	/// <summary>
	/// 생성될때 해줘야할 위치 정보 셋팅
	/// </summary>
	/// <param name="_info"></param>
	public void Init(GlobalData.TowerInfoAttribute _info)
	{
		SettingPrefab();
		#region 초기화
		boxFloorInfo = _info;

		isClear = false;

		// When a map has no entry, that field keeps whatever value it held before.
		if (GlobalData.instance.towerMonsterAttributeMap.ContainsKey(boxFloorInfo.ClientID)) {
			boxFloorMonstersInfo = GlobalData.instance.towerMonsterAttributeMap[boxFloorInfo.ClientID];
		}
		if(GlobalData.instance.towerPropAttributeMap.ContainsKey(boxFloorInfo.ClientID)){
			boxFloorPropsInfo = GlobalData.instance.towerPropAttributeMap[boxFloorInfo.ClientID];
		}
		// Does not stop at a match; any record with the same ClientID leaves isClear true.
		for (int i = 0; i < UnderPrisonManager.instance.underPrisonInfo.infoUserUnderPrison.Count; i++){
			UNDER_PRISON_USER_INFO underDataInfo = UnderPrisonManager.instance.underPrisonInfo.infoUserUnderPrison[i];
				if (underDataInfo == null)
					continue;
				// 저장된 값 존재
				if (underDataInfo.cidClientID == boxFloorInfo.ClientID){
					isClear = true;
				}
		}

		if (isClear){
			m_door.spriteName = "Dungeon_GatePass";
		} else {
			m_door.spriteName = "Dungeon_GateLock";
		}

		m_Label.text = boxFloorInfo.StageOrder.ToString();

	

		#endregion // 각 탑에서 가질 정보 셋팅
	}

	/// <summary>
	/// 클릭했을때 호출될 메시지 함수 
	/// </summary>
	private void MessageSet()
	{
		SetFloorInfo();
	}

	public void SetFloorInfo()
	{
		TowerFloorInfo.instance.SetInfo(boxFloorInfo, boxFloorMonstersInfo, boxFloorPropsInfo, this, isClear);
	}

	/// <summary>
	/// true shows the "on" sprites whatever the clear state; false restores the pass or lock
	/// sprites according to isClear.
	/// </summary>
	public void SetIcon(bool _isB)
	{
		if (_isB)
		{
			m_Sprite.spriteName = "Dungeon_ImgOn";
			m_door.spriteName = "Dungeon_GateOn";
		}
		else
		{
			if (isClear) {
				m_door.spriteName = "Dungeon_GatePass";
				m_Sprite.spriteName = "Dungeon_ImgPass";
			} else {
				m_door.spriteName = "Dungeon_GateLock";
				m_Sprite.spriteName = "Dungeon_ImgOff";
			}
		}
	}
}
