/*
 * Alert dialog that keeps a static instance while it exists; MessageOk closes the app through
 * GHGlobal.DoCloseApp.
 */
using UnityEngine;

public class AlertWindowCheck : MonoBehaviour {

	public static AlertWindowCheck instance;
	
	// Use this for initialization
	void Awake () 
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		instance = null;
	}


    TextMesh dialogue;
    public void SetDialogue(string newDialogue)
    {
        // Each '$' becomes a line break, so "A$B" shows on two lines.
        newDialogue = newDialogue.Replace('$', '\n');

        dialogue = transform.FindChild("Camera/Anchor/Panel/Dialogue").GetComponent<TextMesh>();
        dialogue.text = string.Format("{0}", newDialogue);
    }


	void MessageOk()
	{
        if (GHGlobal.ShowDebugLog)
            Debug.Log("MessageOk");
		GHGlobal.DoCloseApp();
	}
}
