/*
 * Collects a code and a password, checks their lengths on confirm, and sits on a global closer
 * stack while enabled so a shared close action can call MessageClose. OnEnable and OnDisable pair
 * the push and the removal by this object's instance ID. ConfirmFuncCB closes the panel and, on
 * Yes, hands both values to the confirm panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class DataTransferInput : MonoBehaviour
{
	public static DataTransferInput instance = null;

    public void InitInstance()
	{
		instance = this;
	}
	void OnDestroy()
	{
		if( instance == this )
			instance = null;
	}
    private void OnEnable()
    {
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = MessageClose;
        uiCloser.tr = this.transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }
    private void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

	public void Init()
    {
        StagePropertie.RegisteUnload(this);
		InitData();
    }

    public string nickname;
    public string password;
    bool initData;
    void InitData()
    {
		// The flag makes repeated Init calls run this body once per component.
		if( initData )
			return;
		

		initData = true;
    }

    private void OnChangeCode(string str)
    { 
        Debug.Log(string.Format("OnChangeCode : {0}",str)); 
        nickname = str; 
    }
    private void OnChangePassword(string str)
    {
        Debug.Log("OnChangePassword");
        password = str;
    }

    void MessageConfirm()
    {
        // The code must be 2 to 8 characters long: "A" fails and "ABCDEFGH" passes. A null or
        // empty code fails before Length is read.
        if (string.IsNullOrEmpty(nickname) || nickname.Length < 2 || nickname.Length > 8)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), string.Format(GetLoc.Get("_데이터마이그레이션코드"), 8), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            return;
        }
        else if (string.IsNullOrEmpty(password) || password.Length < 4 || password.Length > 12)
        {
            // The password must be 4 to 12 characters long, and it is checked only after the code
            // passes.
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("DataTransferInfo_암호길이"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
        }

        Debug.LogWarning("HPS 사용으로 인해 사용안함");


    }

    void ConfirmFuncCB(ConfirmUI.QueryType queryType)
    {
        MessageClose();

        if(queryType == ConfirmUI.QueryType.Yes)
        {
            // Throws if no DataTransferConfirm has run Awake, because instance is then null.
            DataTransferConfirm.instance.Init(nickname, password);
        }
    }

    void MessageClose()
    {
        gameObject.SetActive(false);
    }
}
