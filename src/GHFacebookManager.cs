/*
 * Connects the game to Facebook and to the game server for friend lists and invitations. The
 * FaceBookLogin coroutine waits for SDK initialization and then logs in.
 * FaceBookGetInstalledFriend fills friendIDList and facebookFriendInfoList from the Graph friends
 * call. AppRequestFacebookFriends opens the request dialog. Its callback gathers the invitee IDs,
 * and FilterDontInstalledFriends sends to the server those IDs that are absent from friendIDList,
 * so friends should be loaded first or every invitee counts as absent. Other server queries report
 * completion through public bool flags that callers poll, since every result arrives in a
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Security.Cryptography;

using static NE.Hsp.NativePluginUtil;

using Facebook;
using Facebook.MiniJSON;

public class GHFacebookManager : MonoBehaviour 
{	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only when it still points at the object being
	/// destroyed, so a newer instance is not cleared by an older one.
	/// </summary>
	public	static GHFacebookManager		instance			= null;

	/// <summary>
	/// Gates the extra logging in FaceBookGetInstalledFriendCB; FaceBookLogin forces it back to
	/// false on each call.
	/// </summary>
	private	bool							isShowFacebookTestLog 	= false; // 테스트 Facebook 정보 보기 On/Off
	
	/// <summary>
	/// Becomes true after any login outcome (error, cancel or success), or at once when already
	/// logged in; nothing in this class sets it back to false.
	/// </summary>
	public	bool							isEndFaceBookLogin 	= false; // FaceBook 이 종료되었는지 확인할 변수
	/// <summary>
	/// Each entry is a friend object parsed from the Graph JSON, with an added "md5" key.
	/// </summary>
	public	List<Dictionary<string, object>> 		facebookFriendInfoList 	= new List<Dictionary<string, object>>(); // Facebook 친구들의 정보를 담기 위한 List
	/// <summary>
	/// Holds each friend ID once; FaceBookGetInstalledFriend does not clear it, so IDs from earlier
	/// fetches remain.
	/// </summary>
	public	List<string>					friendIDList 		= new List<string>(); // Facebook 친구들의 ID를 담기 위한 List

	/// <summary>
	/// Recipient IDs of the latest app request, rebuilt on each AppRequestFacebookFriendsCB.
	/// </summary>
	public	List<string>					appRequestIDList					= new List<string>();
	/// <summary>
	/// Subset of appRequestIDList whose IDs are not in friendIDList, rebuilt by
	/// FilterDontInstalledFriends.
	/// </summary>
	public	List<string>					appRequestDontInstalledIDList		= new List<string>();
	
	/// <summary>
	/// Set true after the friend response is handled, even when it held no "data" list.
	/// </summary>
	public 	bool							isEndFaceBookGetInstalledFriend 	= false; // FaceBook 친구들을 불러오기 위해 Login되었는지 확인할 변수
	
	/// <summary>
	/// Static, so every instance shares it; only FacebookInitCB sets it.
	/// </summary>
	public	static bool						isFaceBookInit		= false;// 1. FaceBook SDK 초기화 되었는지 확인할 변수 (게임당 한번 )
	
	
//	#########################
//	#########################
//	# 친구 초대 관련 
//	#########################
//	#########################	
	public	int								invitedSocialFriendCount					= 0;
	/// <summary>
	/// Set true on both success and failure of the server query, so a poller stops waiting either
	/// way.
	/// </summary>
	public	bool							isEndLoadinginvitedSocialFriendCount 		= false;
	
	public	bool							isEndLoadedFacebookFriendGameinfo	= false;
	/// <summary>
	/// Appended to by ShowFacebookFriendUserInfo responses and not cleared in this class.
	/// </summary>
	public	List<FACEBOOK_FRIEND_GAMEINFO>	facebookFriendGameinfo				= new List<FACEBOOK_FRIEND_GAMEINFO>();
	
	/// <summary>
	/// Built once on the first invitation send and reused for later sends; the lambda uses no
	/// instance members, so storing it statically does not tie it to one object.
	/// </summary>
	private static ServerMessage.CallBackFn invitationCallback;
	void Awake()
	{
		// Assigned unconditionally, so the most recently awakened object becomes the instance.
		instance = this;	
		
		DontDestroyOnLoad( this.gameObject );
	}
	
 	void OnDestroy()
	{
		if( instance == this )
		{
			instance	= null;
		}	
	}

	/// <summary>
	/// Facebook 초기화
	/// </summary>
	public static void FacebookInit()
	{
		if( GHGlobal.ShowDebugLog ) Debug.Log("FacebookInit");
		// Initialization completes only when FB calls FacebookInitCB, which is what releases the
		// wait loop in FaceBookLogin.
		FB.Init(FacebookInitCB, null , null );
	}
	
	public static void FacebookInitCB()
	{
		isFaceBookInit		= true;

		//############## 국제화 수정 Start :: hspAgreedTerm ##############

		int ps = PlayerPrefs.GetInt("HspAgreeTerms");
		bool res = false;
		if(ps==1)res=true;

		if(!res) {
		string mySystem = SystemInfo.operatingSystem;
			// ActivateApp is skipped when the operating system string contains "Android OS 5", and
			// also whenever the stored value is 1.
			if(mySystem.IndexOf("Android OS 5") != -1) {
				if( GHGlobal.ShowDebugLog ) Debug.Log("Not excute FB.PublishInstall");
			} else {
				FB.ActivateApp();
			}
		}

		//############## 국제화 수정 End :: hspAgreedTerm ##############
	}	

	/// <summary>
	/// FaceBook Login
	/// </summary>
	public	IEnumerator	FaceBookLogin()
	{		
		//##############################################################
		// 1. FaceBook SDK 초기화 확인
		//##############################################################		
		instance.isShowFacebookTestLog 	= false;
		//##############################################################

		if( isFaceBookInit == false )
		{
			FacebookInit();
		}

		// Yields one frame at a time; if the init callback never arrives, the coroutine never
		// proceeds to login.
		while( isFaceBookInit == false )
		{
			yield return null;
		}
		
			
		//##############################################################	
		// 2. FaceBook에 로그인이 되어있지 않아면 Login하고 로그인 되어있으면 다음으로 넘어감
		//##############################################################		
		if( FB.IsLoggedIn == false )
		{
			// The permissions are passed as one comma-separated string.
			string perms 	= "email, user_friends";
			FB.Login( perms, FaceBookLoginCB);            			
		}
		else
		{	// Facebook에 이미 로그인 되어 있음을 나타냄 .
			// No callback fires in this branch, so the flag is set directly.
			isEndFaceBookLogin = true;	
		}
		//##############################################################
	}

	public	void FaceBookLoginCB(FBResult result)
	{
		if( GHGlobal.ShowDebugLog )
		{																									
			Debug.Log( string.Format( "FB.IsLoggedIn : {0}", FB.IsLoggedIn ) );																												
			Debug.Log( string.Format( "FB.USERID : {0}", FB.UserId ) );														
			Debug.Log( string.Format( "FB.AccessToken : {0}", string.IsNullOrEmpty( FB.AccessToken ) ? "(none)" : "(set)" ) );
			Debug.Log( string.Format( "FaceBookLoginCB Login Text: {0}", result.Text ) );	
		}		
		

		if( result.Error != null )
		{		
			if( GHGlobal.ShowDebugLog )
				Debug.Log( string.Format( "FB Login Error : {0}", result.Error ) );			
		}
		else if( !FB.IsLoggedIn )
		{			
			if( GHGlobal.ShowDebugLog )
				Debug.Log( "FB Login Cancelled by Player" );		
		}

		// A separate if rather than else, so success is logged whenever FB reports logged in,
		// whatever the earlier branches printed.
		if( FB.IsLoggedIn )
		{
			if( GHGlobal.ShowDebugLog )
				Debug.Log( "FB Login was successful" );	
		}

		//##############################################################
		// 1. FaceBook Login 완료
		//##############################################################		
		isEndFaceBookLogin = true;
		//##############################################################
	}
	
	/// <summary>
	/// Facebook 친구들을 불러옴
	/// </summary>
	public	void				FaceBookGetInstalledFriend()
	{
		// Only the info list is cleared; friendIDList keeps its earlier IDs.
		facebookFriendInfoList.Clear();
		FB.API( "me/friends?fields=name,picture", Facebook.HttpMethod.GET, FaceBookGetInstalledFriendCB , null);		
	}
	
	public	void				FaceBookGetInstalledFriendCB(FBResult result)
	{	
		if( isShowFacebookTestLog == true)
		{
			Debug.Log( string.Format( "FaceBookGetFriendCB Error: {0}", result.Error ) );	
			Debug.Log( string.Format( "FaceBookGetFriendCB Text: {0}", result.Text ) );
			Debug.Log( string.Format( "FaceBookGetFriendCB Texture: {0}" , result.Texture.ToString()));
		}		
		
		//##############################################################	
		// 1. 친구 정보를 기록 한다.
		//##############################################################			
		ParseFacebookFriendsInfo( result );
		//##############################################################
		
		//##############################################################	
		// 2. Facebook 친구 데이템 받아왔음을 표시 
		//##############################################################		
		isEndFaceBookGetInstalledFriend = true;
		//##############################################################
	}

	public void ParseFacebookFriendsInfo( FBResult result )
	{		
		//##############################################################	
		// 1. Json Text 를 Parsing한다.
		//##############################################################
		if(GHGlobal.ShowDebugLog)
		Debug.Log(string.Format("Parsing - {0}", result.Text));
		object dataResult = Json.Deserialize(result.Text);

		// The as cast yields null when the JSON is not an object, which the check below treats
		// like an empty result.
		Dictionary<string, object> dictionaryResult = dataResult as Dictionary<string, object>;

		// 친구가 없을 때, 데이터를 가져오지 못하기 때문에...
		if( dictionaryResult == null || !dictionaryResult.ContainsKey("data") )
		{
			// Returns with both lists unchanged.
			return;
		}
		
		List<object> friends = dictionaryResult["data"] as List<object>;			

		//##############################################################	
		// 2. 2. 파싱된 데이터를 Facebook 친구 리스트에 담는다.
		//##############################################################	
		using( MD5 md5Hash = MD5.Create() ) 
		{
			// Each friend object must hold an "id" string; the same MD5 instance is reused for
			// every friend and disposed by the using block.
			foreach( object item in friends ) 
			{
				var friend = item as Dictionary<string, object>;				
				string FBID = friend["id"] as string;
				
				friend["md5"] = GetMd5Hash(md5Hash, FBID);
				
				// Keeps friendIDList free of duplicates across repeated fetches.
				if( !friendIDList.Contains( FBID ) )
				{				
					friendIDList.Add( FBID );
				}
				
				// Contains compares dictionaries by reference, so this only stops the same parsed
				// object from being added twice.
				if( !facebookFriendInfoList.Contains( friend ) )
				{					
					facebookFriendInfoList.Add( friend );
				}
			}
		}
		
		//##############################################################
	}	
	
	/// <summary>
	/// 친구 initer 된 친구 확인을 한다. 결과는 응답으로 돌아온다.
	/// </summary>

	public void	AppRequestFacebookFriends()
	{
		//##############################################################	
		// 1. Send AppRequest 
		//##############################################################		
		Facebook.FacebookDelegate callback = AppRequestFacebookFriendsCB;	
		// Opens the request dialog with the text "Message" and no preset recipients, filters or
		// data; the outcome arrives in AppRequestFacebookFriendsCB.
		FB.AppRequest("Message", null ,  null , null ,  null , string.Empty, string.Empty, callback);
		//##############################################################		
	}
	
	
	public	void	AppRequestFacebookFriendsCB( FBResult result )
	{
		if(GHGlobal.ShowDebugLog)
		{
			Debug.Log("AppRequestFacebookFriendsCB");
			
			Debug.Log(result);
		}
		
		//##############################################################	
		// 1. Json Text 를 Parsing한다.
		//##############################################################
		object dataResult= Json.Deserialize(result.Text);

		Dictionary<string, object> dictionaryResult = dataResult as Dictionary<string, object>;

		// 보낸 리스트가 존재하지 않으면...  초대를 보내지 않아 데이터를 가져오지 못하기 때문에
		if( !dictionaryResult.ContainsKey("to") )
		{
			return;
		}
			
		List<object> friends = dictionaryResult["to"] as List<object>;			
		//##############################################################		
		
		appRequestIDList.Clear();
		for( int i = 0; i < friends.Count; i++)
		{
			// The list holds only the invitees of this request, so the filter pass below scans
			// them alone.
			appRequestIDList.Add( friends[i].ToString() );
		}
		// Filtering runs right away, using whatever friendIDList holds at this moment.
		FilterDontInstalledFriends();
	}

	public void	FilterDontInstalledFriends()
	{	
		if(GHGlobal.ShowDebugLog)
		Debug.Log("FilterDontInstalledFriends");

		appRequestDontInstalledIDList.Clear();
		for( int count = 0; count < appRequestIDList.Count; count++)
		{
			// Example: invitees ["11","22"] with friendIDList ["22"] leave ["11"] in the
			// not-installed list.
			if(!friendIDList.Contains( appRequestIDList[count]) )
			{
				string	appRequestIDString = appRequestIDList[ count ];
				
				appRequestDontInstalledIDList.Add( appRequestIDString );
			}
		}
		
		
	    if(GHGlobal.ShowDebugLog ) 
		{
			for( int count = 0; count < friendIDList.Count; count++)
			{				
				MonoBehaviour.print( string.Format("설치친구 {0} : {1}" , count , friendIDList[ count ]  ) );
			}
		}		
			
		// IDs that fail UInt64 parsing are logged and dropped, and the rest are still sent.
		List<UInt64>	uintergerFBIDList = new List<UInt64>();

		for( int count = 0; count < appRequestDontInstalledIDList.Count; count++)
		{
			if(GHGlobal.ShowDebugLog ) 
			{
				MonoBehaviour.print( string.Format("초대 보낸사람중에 설치하지 않은 친구 str, {0} : {1}" , count , appRequestDontInstalledIDList[ count ]  ) );
			}
						
			UInt64 fbID;			
			if(UInt64.TryParse(appRequestDontInstalledIDList[count], out fbID))
			{
				uintergerFBIDList.Add(fbID);
			}
			else
			{
				if(GHGlobal.ShowDebugLog)
				UnityEngine.Debug.LogWarning("페이스북 아이디가 UINT64 로 정상적으로 변환되지 못했습니다");
			}
		}

	    if(GHGlobal.ShowDebugLog ) 
		{
			for( int count = 0; count < uintergerFBIDList.Count; count++)
			{
				MonoBehaviour.print( string.Format("초대 보낸 사람중에 설치 않은 친구 Uint64, {0} : {1}" , count , uintergerFBIDList[ count ]  ) );
			}
		}
		
		// An empty list is allowed here; InviteFacebookIDListinServer returns without sending when
		// no nonzero ID remains.
		InviteFacebookIDListinServer(uintergerFBIDList);
		
	}
	
	
	/// <summary>
	/// 페이스북 친구 초대를 서버에 보낸다.
	/// </summary>
	/// <param name='_list'>
	/// _list.
	/// </param>
	private void InviteFacebookIDListinServer( List<UInt64>	_list )
	{
		//##############################################################	
		// 1. Create SendMessage :: SMESSAGE_REQUEST_FACEBOOK_INVITATION
		//##############################################################	
		Server.MsgStruct.SMESSAGE_REQUEST_FACEBOOK_INVITATION msg = new Server.MsgStruct.SMESSAGE_REQUEST_FACEBOOK_INVITATION();       

		// Zero IDs are skipped; for example, [0, 42] sends only 42, and [0] sends nothing.
		bool isNotZero = false;
		for( int count = 0; count < _list.Count; count++)
		{        
			//리스트 중에 0 이 아닌 번호가 있으면...
			if( _list[ count ] > 0 )
			{ 
				msg.facebookFriendRequestList.Add( _list[ count ] ) ;  
				isNotZero = true;
			}
		}
		
		//리스트 중에 0 이 아닌 번호가 하나라도 없으면...
		if( !isNotZero )
		{
			return;
		}
		
		if(GHGlobal.ShowDebugLog)
		Debug.Log( string.Format( "SMESSAGE_REQUEST_FACEBOOK_INVITATION send"));
		//##############################################################    

		//##############################################################	
		//2. Send Message :: SMESSAGE_REQUEST_FACEBOOK_INVITATION
		//##############################################################    	
		ServerMessage.instance.SendToServer(
            msg, Definition.Protocol.CGNETMESSAGE_RESULT_FACEBOOK_INVITATION,  invitationCallback ?? ( 
	            invitationCallback = (byte[] rb) => {
		    // nResult 1 marks the whole reply as successful; each listed entry then carries its
		    // own nResult for a single friend.
		    Server.MsgStruct.SMESSAGE_RESULT_FACEBOOK_INVITATION	tempMsg = new Server.MsgStruct.SMESSAGE_RESULT_FACEBOOK_INVITATION(rb);
	        if (tempMsg.nResult == 1)
	        {
		        if(GHGlobal.ShowDebugLog)
		        Debug.Log( string.Format( "SMESSAGE_RESULT_FACEBOOK_INVITATION SUCCESS recv") );
		        		
		        foreach( FACEBOOK_FRIEND_REQUEST i in tempMsg.facebookFriendRequestList )
		        {
			        if( i.nResult == 1)
			        {
				        if(GHGlobal.ShowDebugLog)
				        Debug.Log( string.Format( "SUCCESS facebookuid : {0}", i.facebookUID ) );
				        // The invite count on FriendListUI is refreshed once per successful entry,
				        // and only when that singleton has been created.
				        if( GHSingleton< FriendListUI , FriendListUIAttribute >.IsInitInstance )
				        {
					        //##############################################################	
					        // 2. FaceBook 초대 횟수 갱신 
					        //##############################################################					
					        GHSingleton< FriendListUI , FriendListUIAttribute >.instance.SetInvitedSocialFriendCount();
					        //##############################################################	
				        }
			        }
			        else
			        {
				        if(GHGlobal.ShowDebugLog)
				        Debug.Log( string.Format( "FAILED facebookuid : {0} ", i.facebookUID ) );
			        }
		        }
	        }
	        else
	        {
		        if(GHGlobal.ShowDebugLog)
		        Debug.Log( string.Format( "SMESSAGE_REQUEST_REGISTER_FACEBOOK FAIL recv") );
	        }
        }),true, true);
    
      
		//##############################################################		
	}
		
	/// <summary>
	/// Asks the server for the friends it has recorded as invited and stores their number in
	/// invitedSocialFriendCount.
	/// </summary>
	public	void		GetRegistFacebookFriend()
	{		
		//##############################################################	
		// 1. Create SendMessage :: SMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST
		//##############################################################	
		Server.MsgStruct.SMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST	msg = new Server.MsgStruct.SMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST();   
		
		if(GHGlobal.ShowDebugLog)
		Debug.Log( string.Format( "SMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST send"));
		//##############################################################		
    
		//##############################################################	
		//2. Send Message :: SMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST
		//##############################################################    	
		ServerMessage.instance.SendToServer( msg, Definition.Protocol.CGNETMESSAGE_RESULT_FACEBOOK_FRIEND_LIST , 
		                                    (byte[] rb)=>{
			Server.MsgStruct.SMESSAGE_RESULT_FACEBOOK_FRIEND_LIST	tempMsg = new Server.MsgStruct.SMESSAGE_RESULT_FACEBOOK_FRIEND_LIST(rb);
			if( tempMsg.nResult == 1 )
			{			
				if(GHGlobal.ShowDebugLog)
				Debug.Log( string.Format("SMESSAGE_REQUEST_REGISTER_FACEBOOK SUCCESS recv") );
				
				if(GHGlobal.ShowDebugLog)
				{
					foreach( ulong i in tempMsg.facebookFriendList )
					{
						Debug.Log( string.Format("facebookuid : {0}", i) );					
					}
				}
				
				//##############################################################	
				// 2. FaceBook 초대 횟수 갱신 
				//##############################################################					
				invitedSocialFriendCount = tempMsg.facebookFriendList.Count;
				//##############################################################					
				
				
				//##############################################################	
				// 3. FaceBook 초대 횟수 받았음을 확인 
				//##############################################################					
				isEndLoadinginvitedSocialFriendCount 		= true;
				//##############################################################									
			}
			else
			{
				//##############################################################	
				// 2. FaceBook 초대 횟수 받았음을 확인 
				//##############################################################					
				isEndLoadinginvitedSocialFriendCount 		= true;
				//##############################################################					
				
				if(GHGlobal.ShowDebugLog)
				Debug.Log( string.Format("SMESSAGE_REQUEST_REGISTER_FACEBOOK FAIL recv") );
			}
		
		}, true, true); 
      
      
		
		//##############################################################		
	}
	
	//### 하슬라아 함수 ####################################################################
	// 1. FB ID 를 등록하고 SNS   FB ID 등록 성공
	//##############################################################	
	public void	onFBMemberNosLoad(List<string> res)
	{	
		// Hands the IDs to HSPSocial.QueryHSPMemberNos; the results are handled by the
		// LoadMemberNosFromFacebookID object passed with them, not by this class.
		Debug.Log("onFBMemberNosLoad");
			
		//##############################################################	
		// 1. 회원의 정보를 얻어옴.
		//##############################################################	
		HSPSocial.QueryHSPMemberNos( res, new HspCbManager.LoadMemberNosFromFacebookID() );		
		//##############################################################
		
	}
	//##############################################################



	HSPResult	ExtractHSPResult( ref string source )
	{
		// Each call consumes the next field from source through ref, so the four reads must stay
		// in this order: command, request sequence, result code, message.
		string cmd		= StringBuilder.GetStringValue( ref source );
		int reqSeq		= StringBuilder.GetIntValue( ref source );
		int resultCode	= StringBuilder.GetIntValue( ref source );
		string resMsg	= StringBuilder.GetStringValue( ref source );
		
		return new HSPResult( cmd, reqSeq, resultCode, resMsg );
	}	


/// <summary>
/// Paneluserinfo에 친구 정보를 요청
/// 
/// </summary>	
	
	public	void	ShowFacebookFriendUserInfo(List<string> _facebookIDList)
	{	
		// An empty list returns without touching isEndLoadedFacebookFriendGameinfo, so it keeps
		// its previous value.
		if( _facebookIDList.Count <= 0 )
		{
			return;
		}
		
		// Reset before the send so pollers wait for this reply; every return path below sets it
		// true again.
		isEndLoadedFacebookFriendGameinfo = false;
		Server.MsgStruct.SMESSAGE_REQUEST_FACEBOOK_FRIEND_GAME_LIST msg = new Server.MsgStruct.SMESSAGE_REQUEST_FACEBOOK_FRIEND_GAME_LIST(); 
		msg.facebookFriendRequestList = new List<UInt64>();

		bool	isSendMsg = false;
		for( int count = 0; count < _facebookIDList.Count; count++)
		{
			UnityEngine.Debug.Log("_facebookIDList[i] "+_facebookIDList[count]);
			
			UInt64 fbID;
			string _fbString = _facebookIDList[count];
			// One unparsable ID aborts the whole request, while zero IDs are skipped; for example,
			// ["123","0"] sends [123], but ["abc","123"] sends nothing.
			if(UInt64.TryParse( _fbString , out fbID))
			{			
				if( fbID > 0 )
				{
					msg.facebookFriendRequestList.Add(fbID);
					isSendMsg = true;
				}
			}
			else 
			{
				if(GHGlobal.ShowDebugLog)
				UnityEngine.Debug.LogError( string.Format("{0} uint 변환 실패", _fbString) );
				isEndLoadedFacebookFriendGameinfo = true;
				return;
			}
		}

		//리스트 중에 0 이 아닌 번호가 하나라도 없으면...
		if( isSendMsg == false )
		{
			// All IDs were zero, so nothing is sent, and the flag is set here because no reply
			// will come.
			isEndLoadedFacebookFriendGameinfo = true;
			return;
		}
		
		if(GHGlobal.ShowDebugLog)
		Debug.Log( string.Format( "SMESSAGE_REQUEST_FACEBOOK_FRIEND_GAME_LIST send"));
		//##############################################################    

		//##############################################################	
		//2. Send Message :: SMESSAGE_REQUEST_FACEBOOK_FRIEND_GAME_LIST
		//##############################################################    	
		ServerMessage.instance.SendToServer( msg, Definition.Protocol.CGNETMESSAGE_RESULT_FACEBOOK_FRIEND_GAME_LIST , 
		                                    (byte[] rb)=>{
			Server.MsgStruct.SMESSAGE_RESULT_FACEBOOK_FRIEND_GAME_LIST	tempMsg = new Server.MsgStruct.SMESSAGE_RESULT_FACEBOOK_FRIEND_GAME_LIST(rb);
			if( tempMsg.nResult == 1 )
			{					
				if(GHGlobal.ShowDebugLog)
				Debug.Log( string.Format("SMESSAGE_RESULT_FACEBOOK_FRIEND_GAME_LIST SUCCESS recv") );

				// Results are appended to facebookFriendGameinfo, and null entries are skipped.
				foreach( FACEBOOK_FRIEND_GAMEINFO i in tempMsg.facebookFriendRequestList )
				{
					//result = 		1 => 게임을 설치한 FB 친구
					//result = 		2 => 정보는 내려왔지만 게임을 설치하지 않은 FB 친구
					//result = 		고유번호가 0 이면 NULL 데이터 
					if( i == null)
					{
						continue;
					}
				
					facebookFriendGameinfo.Add( i );
				}
			}
			else
			{						
				if(GHGlobal.ShowDebugLog)
				Debug.Log( string.Format("SMESSAGE_RESULT_FACEBOOK_FRIEND_GAME_LIST FAIL recv") );
			}
			
			//##############################################################	
			// 3. FaceBook 친구 정보 받았음을 확인 
			//##############################################################					
			isEndLoadedFacebookFriendGameinfo = true;
			//##############################################################		

		}, true, true); 
      
	}
	
	/// <summary>
	/// Runs only when the HSP login type is Facebook. If FB is already logged in it just logs;
	/// otherwise it starts FaceBookLogin on GHGlobal.instance, because a static method has no
	/// MonoBehaviour of its own to run a coroutine on.
	/// </summary>
	public	static	void		GetRegisterFBIDwhenHSPLogin()
	{	
		if(GHGlobal.ShowDebugLog)
		Debug.Log("GetRegisterFBIDwhenHSPLogin");
		if( HSPCore.GetInstance().GetLoginType() == HSPCore.HSPLoginType.FACEBOOK )
		{
			// 전에 로그인 했을 때, 로그인 되어 있는 상태..
			if( FB.IsLoggedIn == true )
			{
				if(GHGlobal.ShowDebugLog)
				UnityEngine.Debug.Log("HSP Login -> FB.RegisterFBIDinServer :: FB.IsLoggedIn");
				
			}
			else
			{
				//##############################################################	
				// 1. FB Login 
				//##############################################################					
				if( instance != null )
				{
					// Skipped silently when no GHFacebookManager exists yet, so no login happens
					// in that case.
					GHGlobal.instance.StartCoroutine(instance.FaceBookLogin());
				}
				
				//##############################################################					
			}
		}
	}
	
	
	private static long GetMd5Hash( MD5 md5, string fbid )
	{
		int offset = 0;
		// Hashes the UTF-8 bytes of the ID with a NUL character appended, so "123" is hashed as
		// the four bytes of "123\0"; the digest goes to TG.ByteToInt64 starting at offset 0.
		byte[] result	= md5.ComputeHash( System.Text.Encoding.UTF8.GetBytes( fbid + "\0" ) );
		return TG.ByteToInt64( result, ref offset );
	}
	
}
