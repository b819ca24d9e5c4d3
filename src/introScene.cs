/*
 * Plays a short run of intro pages, one per IntroType entry. Each page loads its background
 * texture from an asset bundle and types out a localized sentence taken from the tutorial
 * attributes by index. It then waits for input or a timeout. The first key press after the lock
 * time finishes the typing at once, and a later press moves on. EndIntro stops everything, so
 * MessageSkip ends the sequence mid-page.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class introScene : MonoBehaviour
{
	[Serializable]
	public class IntroType
	{
		public int sentenceIndex;
		public float autoSkipTime = 3.0f;
		public string imagePath = string.Empty;
	}

	public MeshRenderer bgRenderer;
	public Transform textBG;
	public TextMesh introSentence;
	public NextEffct nextEffect;
	public IntroType[] introType = new IntroType[ 3 ];

	/// <summary>
	/// Delay per typed character; zero makes TypeAnimation show the rest without waiting.
	/// </summary>
	private float readingSpeed;
	private bool readingOut;

	private Dictionary<int, GlobalData.TutorialAttribute> tutorialAttributeMap =
		new Dictionary<int, GlobalData.TutorialAttribute>();

	IEnumerator WaitKeyInput( float lockTime, float skipTime )
	{
		bool continueStep = false;
		float keyEnableTime = Time.time + lockTime;
		float autoSkipTime = Time.time + skipTime;

		while ( !continueStep )
		{
			if ( Time.time > keyEnableTime )
			{
				if ( Input.anyKeyDown )
					readingSpeed = 0;

				// For example, with lockTime 1 and skipTime 3 started at time 10, keys are ignored
				// until 11. After 13 the page moves on even if typing is unfinished.
				if ( ( Input.anyKeyDown && readingOut ) || Time.time > autoSkipTime )
					continueStep = true;
			}

			yield return null;
		}
	}

	void Awake()
	{
		GlobalData.TutorialAttribute[] tutorialAttributes = GlobalData.instance.tutorialAttributes;

		for ( int i = 0; i < tutorialAttributes.Length; i++ )
		{
			// Keyed by Index, so a duplicate Index keeps the later entry. A missing sentenceIndex
			// makes Start throw KeyNotFoundException.
			tutorialAttributeMap[ tutorialAttributes[ i ].Index ] = tutorialAttributes[ i ];
		}
	}

	IEnumerator Start()
	{
		yield return null;

		Vector3 localScale = textBG.localScale;
		localScale.x = bgRenderer.transform.localScale.x;
		textBG.localScale = localScale;

		for ( int i = 0; i < introType.Length; i++ )
		{
			yield return StartCoroutine( BundleManager.ReadyToLoadAssetBundle( introType[ i ].imagePath ) );
			bgRenderer.material.mainTexture = BundleManager.Load( introType[ i ].imagePath ) as Texture;

			// Started by name so the string-based StopCoroutine calls can end it.
			StartCoroutine( "TypeAnimation", GetLoc.Get( tutorialAttributeMap[ introType[ i ].sentenceIndex ].Sentence ) );
			yield return StartCoroutine( WaitKeyInput( tutorialAttributeMap[ introType[ i ].sentenceIndex ].InitLockTime, introType[ i ].autoSkipTime ) );
			StopCoroutine( "TypeAnimation" );
		}

		EndIntro();
	}

	private IEnumerator TypeAnimation( string text )
	{
		nextEffect.MessageSetOff();

		readingSpeed = 0.01f;
		readingOut = false;

		// Going up to Length lets the last pass show the full text. With readingSpeed zero the
		// loop never yields and finishes in one frame.
		for ( int i = 0; i <= text.Length; ++i )
		{
			introSentence.text = text.Substring( 0, i );

			if ( readingSpeed == 0f ) continue;
			yield return new WaitForSeconds( readingSpeed );
		}

		nextEffect.MessageSetOn();
		readingOut = true;
	}

	public void MessageSkip()
	{
		EndIntro();
	}

	private void EndIntro()
	{
		// This also stops Start's page loop.
		StopAllCoroutines();
		StopCoroutine( "TypeAnimation" );
	}
}
