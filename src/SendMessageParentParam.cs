/*
 * When OnClick runs, climbs count parents up from this transform (0 targets itself) and sends
 * functionName there, passing param unless it is -1, with no receiver required.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SendMessageParentParam : MonoBehaviour
{
	public string functionName;
	public int count = 1;
	public int param = -1;

	//클릭 메서드
	void OnClick()
	{
		Transform parrent = transform;

		for (int i = 0; i < count; i++)
			parrent = parrent.parent;

		if(GHGlobal.ShowDebugLog)
		Debug.Log(string.Format("{0}, {1}", parrent.name, functionName), transform);
		
		if(param == -1)
		parrent.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		else
		parrent.SendMessage(functionName, param, SendMessageOptions.DontRequireReceiver);
	}
}
