/*
 * Base behaviour that holds back subclass startup until bundles finish loading: Awake calls
 * OnAwake at once, while Start checks BundleManager.LoadComplete every frame and only then calls
 * OnStart. Both fetch the shared option instance, so OnStart picks it up if it was missing at
 * Awake.
 */
using UnityEngine;
using System.Collections;

public class GHObject : MonoBehaviour
{
	protected GoblinHunterOption	option;

	void Awake()
	{
		OnAwake();
	}

	protected virtual void OnAwake()
	{
		option = GoblinHunterOption.instance;
	}

	IEnumerator Start()
	{
		while(!BundleManager.LoadComplete)
			yield return null;

		OnStart();
	}

	protected virtual void OnDestroy()
	{
		
	}

	protected virtual void OnStart()
	{
		if ( option == null )
		{
			option = GoblinHunterOption.instance;
		}
	}

	protected void DelayedPlaySound( AudioClip clip, float forceDelay, float volume, float pitch, int soundGroup, int priority )
	{
		// A positive delay schedules the sound through a coroutine, which plays it at the position
		// held when it fires; otherwise it plays now.
		if ( forceDelay > 0.0f )
		{
			this.StartCoroutine( DelayedPlaySoundCo(clip, forceDelay, volume, pitch, soundGroup, priority) );
		}
		else
		{
			GHGlobal.PlaySound( clip, volume, pitch, soundGroup, priority, transform.position );
		}
	}

	protected IEnumerator DelayedPlaySoundCo( AudioClip clip, float forceDelay, float volume, float pitch, int soundGroup, int priority )
	{
		if ( forceDelay > 0.0f )
			yield return new WaitForSeconds( forceDelay );

		GHGlobal.PlaySound( clip, volume, pitch, soundGroup, priority, transform.position );
	}
}
