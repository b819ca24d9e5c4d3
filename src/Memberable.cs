/*
 * Lets a GameObject join a GroupObject by passing itself to that group's Enter method, either on
 * request through AttachGroup or automatically from Start when m_AutoEnterGroup is set.
 */
using UnityEngine;

public class Memberable : MonoBehaviour {

	public GroupObject m_Group = null;
	public bool m_AutoEnterGroup = false;

	// Use this for initialization
	void Start () {
		AutoEnterGroup();
	}

	//============================================================
	// Auto Enter
	//============================================================
	void AutoEnterGroup(){
		// With auto-enter off, Start only logs a warning and the object stays out of any group
		// until AttachGroup is called.
		if(m_AutoEnterGroup == false)
		{
            Debug.LogWarning("AutoEnter기능이 설정되 있지 않습니다.");
			return;
		}

		AttachGroup();
	}

	//============================================================
	// 그룹팅하기
	//============================================================
	public void AttachGroup(){
		// An unassigned group only logs a warning, so the call simply returns.
		if(m_Group == null){
            Debug.LogWarning("지정된 그룹이 없습니다.");
			return;
		}

		m_Group.Enter(gameObject);
	}

	//============================================================
	// 멤버해제하기
	//============================================================
	public void DettachGroup(){
	}

}
