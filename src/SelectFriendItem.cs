/*
 * One friend row showing the nickname and a colored guardian label. Its checkbox reports changes
 * to the SelectFriend singleton, which can refuse a pick.
 */
using UnityEngine;
using Client;
using Hanoi;

public class SelectFriendItem : MonoBehaviour {
	private TextMesh _friendName;
	private TextMesh _GuardianName;
	private UICheckbox _checkBox;
	private FriendInfo friendInfo;

	private void Awake() {
		_friendName = transform.FindChild("FriendName").GetComponent<TextMesh>();
		_GuardianName = transform.FindChild("GuardianName").GetComponent<TextMesh>();
		_checkBox = transform.FindChild("Checkbox").GetComponent<UICheckbox>();
	}

	/// <summary>
	/// A null radioButtonRoot leaves the checkboxes independent. A parent transform groups them so
	/// only one can be on.
	/// </summary>
	public void Init(FriendInfo friendInfo, bool isCheck, Transform radioButtonRoot = null) {
		StagePropertie.RegisteUnload(this);

		this.friendInfo = friendInfo;

		_friendName.text = friendInfo.userNickName;
		_GuardianName.text = string.Format("<color=#E78300>{0} : </color><color=#D0AF8D>{1}</color>", GetLoc.Get("가디언"), GlobalDataUtil.instance.GetObjectName(friendInfo.guardianID));

		// Only a true value is written, so an unchecked row keeps the template's startsChecked
		// value.
		if (isCheck == true) {
			_checkBox.startsChecked = true;
		}

		_checkBox.radioButtonRoot = radioButtonRoot;
	}
	
	/// <summary>
	/// If the selection is full, the box is forced back off so the display matches the list.
	/// </summary>
	private void OnActivateFriend(bool isCheck) {
		if (isCheck) {
			if (SelectFriend.instance.AddFriendInfo(friendInfo) == false) {
				_checkBox.isChecked = false;
			}
		}
		else {
			SelectFriend.instance.RemoveFriendInfo(friendInfo);
		}
	}


}
