using System;
using UnityEngine;

public class GlobalConfirmUI : MonoBehaviour
{
    // 자주 사용하는 UI라서 global로 처리
    private static GlobalConfirmUI mInstance;

    /// <summary>
    /// [V] initialize by function
    /// </summary>
    private TextMesh titleText;
    private TextMesh confirmText;
    private TextMesh cancelText;

    private Action fnConfirm;
    private Action fnCancel;

    public static GlobalConfirmUI instance 
    {
        get 
        { 
            if(mInstance == null)
            {
                // Searches GHGlobal's children including inactive ones, because the popup object
                // stays disabled while hidden. The result is cached after the first call.
                mInstance = GHGlobal.instance.GetComponentsInChildren<GlobalConfirmUI>(true)[0];
            }   
        
            return mInstance;
        } 
    }

    /// <summary>
    /// Runs its lookups only once; a non-null titleText means they are already done.
    /// </summary>
    private void InitPrefab()
    { 
        if(titleText != null)
            return;

        titleText   = transform.Find("_Text").GetComponent<TextMesh>();
        confirmText = transform.Find("BtnConfirm/Text").GetComponent<TextMesh>();
        cancelText  = transform.Find("BtnCancel/Text").GetComponent<TextMesh>();
    }

    public void    ShowGlobalConfirmUI(string title, string strConfirm= null, string strCancel = null, Action _confirm = null, Action _cancel = null)
    {
        gameObject.SetActive(true);
        
        InitPrefab();

        titleText.text = title;
        
        // A null or empty label hides that button and leaves fnConfirm unchanged.
        if(!string.IsNullOrEmpty(strConfirm))
        {   
            confirmText.transform.parent.gameObject.SetActive(true);
            confirmText.text = strConfirm;
            fnConfirm        = _confirm;
        }   
        else
        {   
            confirmText.transform.parent.gameObject.SetActive(false);
        }   
            
        if(!string.IsNullOrEmpty(strCancel))
        {   
            cancelText.transform.parent.gameObject.SetActive(true);
            cancelText.text = strCancel;
            fnCancel        = _cancel;                
        }
        else
        {
            cancelText.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Closing drops both callbacks, so a later show without callbacks cannot fire the previous
    /// ones.
    /// </summary>
    public void    CloseGlobalConfirmUI()
    {
        gameObject.SetActive(false);

        Clear();
    }

    private void    Clear()
    {
        fnConfirm = null;
        fnCancel  = null;
    }

    private void    MessageCancel()
    {   // 특별한 경우가 많음을 가정한 설계는 아니고, 단순하게 set된 펑션 포인터를 실행시키는 정도다.
        // Does nothing when no callback is set, and the popup is not closed here.
        if(fnCancel != null)
        {
            Action fn = fnCancel;
            Clear(); // 콜백이 또 콜할수도 있으니까 먼저 넘겨주고 처리
            fn();
        }
    }

    private void    MessageConfirm()
    {   // 특별한 경우가 많음을 가정한 설계는 아니고, 단순하게 set된 펑션 포인터를 실행시키는 정도다.
        if(fnConfirm != null)
        {
            Action fn = fnConfirm;
            Clear(); // 콜백이 또 콜할수도 있으니까 먼저 넘겨주고 처리
            fn();
        }
    }
}
