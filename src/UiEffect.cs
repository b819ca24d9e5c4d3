/*
 * Loops a UI attention effect, picked by effectKind, each time the object is enabled while
 * playOnAwake is set. Every kind runs an endless coroutine: a scale pulse, a color fade back and
 * forth, or a vertical position punch. Awake records the starting local position so the punch
 * effect can return to it.
 */
using UnityEngine;
using System.Collections;

public class UiEffect : MonoBehaviour {

	public enum EffectKind {
		DungeonEvent,
		ArenaReward,
		GuardianChange
	}
	
	public EffectKind effectKind;
	Vector3 originalLocalPosition;
	
	public bool playOnAwake = true;
	
	private void Awake(){
		originalLocalPosition = transform.localPosition;
	}
	
	private void OnEnable() {

		if (playOnAwake) {
			AnimateStart ();
		}
	}
	
	void AnimateStart(){
		switch (effectKind) {
		case EffectKind.DungeonEvent:
			StartCoroutine(Scale1Animation ());
			break;
		case EffectKind.ArenaReward:
			StartCoroutine(ArenaRewardEffect());
			break;
		case EffectKind.GuardianChange:
			StartCoroutine(GuardianChangeEffect());
			break;
		}
	}
	
	private IEnumerator Scale1Animation(){
		while(true){
			TweenScale.Begin( this.gameObject, 0.05f, new Vector3( 1.3f, 1.3f, 1.0f) );
			// The cycle grows to 1.3 over 0.05 s, waits 0.1 s, then settles back over 0.5 s during
			// a 3 s wait, so it repeats every 3.1 s.
			yield return new WaitForSeconds(0.1f);
			TweenScale.Begin( this.gameObject, 0.5f, new Vector3( 1.0f, 1.0f, 1.0f) );
			yield return new WaitForSeconds(3f);
		}
	}
	
	private IEnumerator ArenaRewardEffect(){
		
		while(true){

			TweenColor.Begin(gameObject,1f, UIColor.tr20);
			yield return new WaitForSeconds(1.5f);
			TweenColor.Begin(gameObject,1f, Color.white);
			yield return new WaitForSeconds(1.5f);
		}
		
	}
	
	private IEnumerator GuardianChangeEffect(){
		transform.localPosition = originalLocalPosition;
		while(true){
			iTween.PunchPosition(gameObject, new Vector3(0, 0.1f, 0), 1f, false);
			yield return new WaitForSeconds(1.2f);

			// The 1 s punch is followed by 0.2 s of idle time, and the position is reset before
			// the next punch so offsets cannot build up.
			transform.localPosition = originalLocalPosition;
			
		}
		
	}
	
}
