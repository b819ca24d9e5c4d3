/*
 * Shows gacha percentages for four star groups. The parameterless Init clears the labels and
 * requests ratios from the server, and OnResultCashGuardianGachaRatio fills them in when the reply
 * arrives. The four-float overload writes the given values directly. Like the other panels, it
 * registers MessageClose on the global closer stack while enabled.
 */
using UnityEngine;
using Server;
using System;

public class LuckyBoxRatioAttribute : GHSingletonAttribute
{
	public override string OrigianlPath {get{return MenuContentsUI2MiddleAnchor;}}
	public override string PrefabName {get{return "LuckyBoxRatio";}}
	public override MessageVector3 LocalPosition
	{
		get{
			return new MessageVector3(0.0002370477f, -0.0002318621f, -91.85344f);
		}
	}
}

public class LuckyBoxRatio : GHSingleton<LuckyBoxRatio,LuckyBoxRatioAttribute>
{
	private GameObject m_go;

	private TextMesh[] starGroupGrade = new TextMesh[4];

	void Awake()
	{
		// Cached so the asynchronous server reply can check whether this object still exists
		// before touching its labels.
		m_go = gameObject;
	}

	void OnEnable()
	{
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	public void Init()
	{
		gameObject.SetActive(true);
		for (int i = 0; i < 4; i++)
		{
			// Slot i reads child starGroup(i+3)Grade, so slot 0 is starGroup3Grade and slot 3 is
			// starGroup6Grade.
			starGroupGrade[i] = transform.FindChild(string.Format("starGroup{0}Grade/Ratio", i + 3)).GetComponent<TextMesh>();
			// Cleared so old percentages are not shown while the server reply is pending.
			starGroupGrade[i].text = string.Empty;
		}

		ServerMessage.instance.RequestCashGachaRatio(Definition.Protocol.CGNETMESSAGE_RESULT_CASH_GUARDIAN_GACHA_RATIO, OnResultCashGuardianGachaRatio);
	}
	public void Init(float GachaRatio3, float GachaRatio4, float GachaRatio5, float GachaRatio6)
	{
		gameObject.SetActive(true);

		// The n1 format gives one decimal place, so 12.34 is shown as ": 12.3%".
		transform.FindChild("starGroup3Grade/Ratio").GetComponent<TextMesh>().text = string.Format(": {0:n1}%", GachaRatio3);
		transform.FindChild("starGroup4Grade/Ratio").GetComponent<TextMesh>().text = string.Format(": {0:n1}%", GachaRatio4);
		transform.FindChild("starGroup5Grade/Ratio").GetComponent<TextMesh>().text = string.Format(": {0:n1}%", GachaRatio5);
		transform.FindChild("starGroup6Grade/Ratio").GetComponent<TextMesh>().text = string.Format(": {0:n1}%", GachaRatio6);
	}
	private void OnResultCashGuardianGachaRatio(byte[] receivebyte)
	{
		Server.MsgStruct.SMESSAGE_RESULT_CASH_GUARDIAN_GACHA_RATIO message = new Server.MsgStruct.SMESSAGE_RESULT_CASH_GUARDIAN_GACHA_RATIO(receivebyte);

		if (object.Equals(m_go, null))
			return;

		// Reply elements start at index 2 for the first label. A reply array of length 5 fills
		// only three labels, and longer arrays fill all four.
		for(int i = 0; i < 4 && i + 2 < message.guardianCashGachaRatio.Length; i++)
		{
			starGroupGrade[i].text = string.Format(": {0:n1}%", message.guardianCashGachaRatio[i + 2]);
		}
	}

	void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
