/*
 * Shows a nickname in the panel's Code/Text child and hides the panel on confirm; the static
 * instance set in Awake is how other code reaches the live panel to call Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataTransferConfirm : MonoBehaviour
{
    public static DataTransferConfirm instance = null;
    string nickname = null;

    private void Awake()
    {
        instance = this;
    }
    void OnDestroy()
    {
        // Cleared only while it still points here, so a newer panel's Awake registration survives
        // this one being destroyed.
        if (instance == this)
            instance = null;
    }

    public void Init(string _nickname, string _password)
    {
        StagePropertie.RegisteUnload(this);
        nickname = _nickname;

		//코드 
		var txt = transform.Find("Code/Text").GetComponent<TextMesh>();
		txt.text = string.Format("{0}", nickname);
    }
    
    void MessageConfirm()
    {
        Debug.Log("MessageConfirm");
        Debug.LogWarning("HPS 사용으로 인해 사용안함");
        MessageClose();
    }
    void MessageClose()
    {
        gameObject.SetActive(false);
    }

}
