/*
 * Shows the end-of-crusade window with a round-clear message and a spawned clear effect. Init
 * fills the texts from CrusaderModeManager's current round and instantiates the effect under
 * EffectTr. MessageConfirm, which is also this window's entry on GHGlobal's closer stack, clears
 * the texts, destroys the effect, hides the window and tells CrusaderMatchInfo that it closed.
 */
using System;
using UnityEngine;

public class CrusaderCompleteWindow : GHSingleton<CrusaderCompleteWindow, CrusaderCompleteWindowAttribute>
{
	private Transform m_effectTr;

	private TextMesh m_completeMessageText;

	private TextMesh m_completeRoundText;

	private GameObject m_effectPrefab;

	private bool IsSettingPrefabs;

	private void OnEnable()
	{
		GHGlobal.UICloser uICloser = new GHGlobal.UICloser(base.gameObject.GetInstanceID());
		uICloser.closeFn = new GHGlobal.ReturnVoidFn(this.MessageConfirm);
		uICloser.tr = base.transform;
		GHGlobal.PushUiCloserStack(uICloser);
	}

	private void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(base.gameObject.GetInstanceID());
	}

	private void SettingPrefabs()
	{
		// Lookups run once, and later Init calls reuse the references.
		if (!this.IsSettingPrefabs)
		{
			this.m_effectTr = base.transform.FindChild("EffectTr").transform;
			this.m_completeMessageText = base.transform.FindChild("Text").GetComponent<TextMesh>();
			this.m_completeRoundText = base.transform.FindChild("RoundText_").GetComponent<TextMesh>();
			this.IsSettingPrefabs = true;
		}
	}

	public void Init()
	{
		StagePropertie.RegisteUnload(this, false, null);
		this.SettingPrefabs();
		// Above round 12 the all-clear message is shown; otherwise the cleared count is the
		// current round minus one, so _nRound 5 shows 4.
		if (CrusaderModeManager.instance._nRound > 12)
		{
			this.m_completeMessageText.text = GetLoc.Get("_AllRoundClearMessage");
			this.m_completeRoundText.text = GetLoc.Get("_성전종료");
		}
		else
		{
			this.m_completeMessageText.text = string.Format(GetLoc.Get("_RoundClearMessage"), CrusaderModeManager.instance._nRound - 1);
			this.m_completeRoundText.text = GetLoc.Get("_성전종료");
		}
		// Each Init creates a new effect, and MessageConfirm destroys it.
		this.m_effectPrefab = (GameObject)BundleManager.InstantiateObject("CrusadeClearEffect");
		this.m_effectPrefab.transform.parent = this.m_effectTr;
		// Copies EffectTr's layer, because setting the parent does not change the effect's layer.
		this.m_effectPrefab.layer = this.m_effectTr.gameObject.layer;
		this.m_effectPrefab.transform.localPosition = new Vector3(0f, 0f, -1f);
		this.m_effectPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	private void MessageConfirm()
	{
		this.m_completeMessageText.text = string.Empty;
		this.m_completeRoundText.text = string.Empty;
		UnityEngine.Object.Destroy(this.m_effectPrefab);
		base.gameObject.SetActive(false);
		CrusaderMatchInfo.instance.MessageCloseCompleteWindow();
	}
}
