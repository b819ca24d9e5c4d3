/*
 * Shows the guild-war match result. Init compares the two scores, picks a victory or defeat title
 * and message, and starts a coroutine that loads a shine effect from an asset bundle and attaches
 * it to the winning side's flag. Both names and scores are written whatever the outcome. While
 * shown, the window sits on the global UI closer stack. Disabling it destroys any spawned effect
 * and removes that entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildWarResult : GHSingleton<GuildWarResult, GuildWarResultAttribute>
{
	UITexture		m_ResultTitle;
	UILabel			m_ResultText;

	UILabel			m_EnemyPoint;
	UILabel			m_EnemyName;

	UILabel			m_OurPoint;
	UILabel			m_OurName;

	Transform		m_OurFlagTrans;
	Transform		m_EnemyFlagTrans;

	/// <summary>
	/// Effect spawned by CreateEffect. OnDisable destroys it, so a reopened window does not keep
	/// the last one.
	/// </summary>
	GameObject 		_MYRewardEffect;

	void OnEnable()
	{
		GHGlobal.UICloser addCloser			= new GHGlobal.UICloser(gameObject.GetInstanceID());
		addCloser.closeFn					= MessageClose;
		addCloser.tr						= transform;
		GHGlobal.PushUiCloserStack(addCloser);
	}

	void OnDisable()
	{
		if(_MYRewardEffect != null)
		{
			Destroy(_MYRewardEffect);
		}
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	void MessageClose()
	{
		gameObject.SetActive(false);
	}

	void SettingPrefab()
	{
		m_ResultTitle				= transform.FindChild("SpriteMatchResultTitle").GetComponent<UITexture>();
		m_ResultText				= transform.FindChild("Title").GetComponent<UILabel>();

		m_EnemyPoint				= transform.FindChild("EnemyGroup/Point").GetComponent<UILabel>(); 
		m_EnemyName					= transform.FindChild("EnemyGroup/Name").GetComponent<UILabel>(); 
		
		m_OurPoint					= transform.FindChild("OurGroup/Point").GetComponent<UILabel>();
		m_OurName					= transform.FindChild("OurGroup/Name").GetComponent<UILabel>();

		m_OurFlagTrans				= transform.FindChild("OurGroup/Flag");
		m_EnemyFlagTrans			= transform.FindChild("EnemyGroup/Flag");
	}

	public void Init(int _ourPoint, int _enemyPoint, string _ourName, string _enemyName)
	{
		// Activation comes first because it registers the closer through OnEnable, and the
		// StartCoroutine calls below need an active object.
		gameObject.SetActive(true);
		GHGlobal.needGrothGuide		= false;
		SettingPrefab();

		// A draw clears the title and text and sets no effect.
		if(_ourPoint > _enemyPoint)
		{
			// The title scale is set for each texture: 347 by 64 for victory and 240 by 64 for
			// defeat.
			m_ResultTitle.mainTexture		= TG.GetIcon("textVictory");
			m_ResultTitle.transform.localScale = new Vector3(347f, 64f, 1f);	//NGUI 업그레이드로 인해 추가함 {

			m_ResultText.text				= GetLoc.Get("_GuildWarResult_Win");
			// On a win the effect goes on our flag; on a loss it goes on the enemy's flag.
			StartCoroutine(CreateEffect(m_OurFlagTrans));
		}
		else if(_ourPoint < _enemyPoint)
		{
			m_ResultTitle.mainTexture		= TG.GetIcon("textDefeat");
			m_ResultTitle.transform.localScale = new Vector3(240f, 64f, 1f);	//NGUI 업그레이드로 인해 추가함 }

			m_ResultText.text				= GetLoc.Get("_GuildWarResult_Lose");
			StartCoroutine(CreateEffect(m_EnemyFlagTrans));
		}
		else
		{
			m_ResultTitle.mainTexture		= null;
			m_ResultText.text				= "";
		}

		m_OurPoint.text = _ourPoint.ToString();
		m_EnemyPoint.text = _enemyPoint.ToString();
		m_OurName.text = _ourName;
		m_EnemyName.text = _enemyName;
	}

	IEnumerator CreateEffect(Transform _trans)
	{
		// Waits until the bundle is ready. If the window is disabled first, Unity stops the
		// coroutine and no effect is made.
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("gemShineEffect"));
		_MYRewardEffect = (UnityEngine.GameObject)BundleManager.InstantiateObject("gemShineEffect");
		_MYRewardEffect.transform.parent = _trans;
		_MYRewardEffect.transform.localPosition = new Vector3(0, 0, 0);
		_MYRewardEffect.transform.localScale = Vector3.one;
		// The flag's layer is copied so the effect is drawn by the same camera as the flag.
		NGUITools.SetLayer(_MYRewardEffect, _trans.gameObject.layer);
		
		// The instantiated effect must have a child named Particle System, or this line throws.
		_MYRewardEffect.transform.FindChild("Particle System").GetComponent<ParticleSystem>().startSize = 0.8f;
	}
}
