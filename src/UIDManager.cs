/*
 * Shows and replaces the device UID. Start waits for the stage to start, then writes
 * GHGlobal.UserDeviceUID into a child label. The message handler accepts at most 32 characters,
 * stores the new UID in PlayerPrefs and resets tutorial progress to step 0.
 */
using UnityEngine;
using System.Collections;

public class UIDManager : MonoBehaviour
{
    private UILabel uILabel;
	void Awake ()
	{

        // Schedules destruction of this GameObject as soon as it wakes.
        Destroy(gameObject);
		
	}

    IEnumerator Start()
    {
        while(StagePropertie.instance.StageStart == false )
        {
            yield return null;
        }
        uILabel = GetComponentInChildren<UILabel>();
        uILabel.text = GHGlobal.UserDeviceUID.ToString();
    }

    void OnMessageSetNewUID(string newDeviceUIDString)
    {
        if(newDeviceUIDString.Length > 32)
        {
            Debug.Log(string.Format("invaild Length of device id : {0}, {1}", newDeviceUIDString.Length, 32));
            return;
        }
        GHGlobal.UserDeviceUID = newDeviceUIDString;
        PlayerPrefs.SetString(Keys.UserDeviceUID, GHGlobal.UserDeviceUID);
        // The tutorial reset is written before Save, so both are flushed together.
        TutorialProcess.SetTutorialProgressStep(0); 
        PlayerPrefs.Save();

    }
}
