using UnityEngine;
using Client;

// UI - 소셜 - 친구 설정
public class FriendHome : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no panel exists.
	/// </summary>
	public static FriendHome instance = null;
	
	private GameObject btnAdd;						// 친구등록 버튼
	private GameObject btnChallenge;				// 친구에게 도전 버튼
	
	public FriendInfo friendInfo;						// 대상의 정보
	
	public enum FromScene											// 들어온 곳.
	{
		FriendList,
		InfiniteDungeon,
		Arena,
		RequestGuildUser,
	}
	
	private FromScene fromSceneM;
	
	public FromScene FromSceneM
	{ 
		get{ return fromSceneM; }
		set{ fromSceneM = value;}
	}
	
	void Awake()
	{
		instance = this;

		// Children named BtnAdd and BtnChallenge must exist, or the .gameObject access throws.
		btnAdd = transform.FindChild("BtnAdd").gameObject;
		btnChallenge = transform.FindChild("BtnChallenge").gameObject;
	}
	
	void OnDestroy()
	{
		instance = null;
	}
	
	/// <summary>
	/// Set friendInfo before calling this; its friendUID is read below.
	/// </summary>
	public void Init()
	{
		StagePropertie.RegisteUnload(this, false);
		
		UIRoot uiRoot = transform.root.GetComponent<UIRoot>();
		
		// The whole expression is computed in integer arithmetic, so fractions are dropped: with a
		// manualHeight of 720 on a 1280x720 screen, 720*1280/720/2 gives 640 and posY is -720.
		float posX = uiRoot.manualHeight * Screen.width / Screen.height / 2;
		float posY = -uiRoot.manualHeight;
		
		if(GHGlobal.ShowDebugLog) Debug.Log(string.Format("Screen.width={0}, Screen.width={1}", Screen.width, Screen.height));					
		if(GHGlobal.ShowDebugLog) Debug.Log(string.Format("posX={0}, posY={1}", posX, posY));
		
		gameObject.transform.localPosition = new Vector3(posX, posY);
		
		if (GHGlobal.IsFriend(friendInfo.friendUID) == true)
		{
			btnAdd.gameObject.SetActive(false);
			btnChallenge.gameObject.SetActive(false);
		}
		else
		{			
			btnAdd.SetActive(false);
			
			btnChallenge.SetActive(false);
		}		
	}
	
	void MessageAddFriend()
	{
		if(GHGlobal.ShowDebugLog) Debug.Log("MessageAddFriend");
		UserInfoWindow.instance.MessageAddFriend();
	}
	
	void MessageChallenge()
	{
		if(GHGlobal.ShowDebugLog) Debug.Log("MessageChallenge");
		
		if(GHGlobal.ShowDebugLog) Debug.Log("callerGO = " + friendInfo);
		
		// Passes the stored friendInfo with the mode that marks the challenge as coming from this
		// panel.
		FriendListItemBox.ChallengeMatchWithFriend(friendInfo, FriendListItemBox.MatchMode.ChallengeMatchFromFriendHome);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	void	OnEnable()
	{
		// The closer is keyed by this object's instance ID, which OnDisable uses to remove the
		// same entry.
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);
	}
	
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}
	
	public void	MessageClose()
	{
		// When no top menu exists, closing does nothing.
		if (MenuBtnTopUI.instance)
		{
			MenuBtnTopUI.instance.MessageHome();
		}
	}
}
