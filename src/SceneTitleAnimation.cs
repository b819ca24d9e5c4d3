/*
 * Shows a title and an explanation over a clip that plays once, then hides the object. SetTitle
 * looks up the child labels lazily, registers this component with StagePropertie's unload list and
 * scales the clip speed. It then schedules DelayedDisable for the clip's scaled length, which
 * deactivates the object and runs the optional callback once.
 */
using UnityEngine;
using System.Collections;

public class SceneTitleAnimation : MonoBehaviour {

	public static SceneTitleAnimation instance;


	UILabel title;
	TextMesh explane;
	TextMesh explaneShadow;

	System.Action cbDisable ;

	void OnDestroy()
	{
		if( instance == this ) 
		{
			instance = null;
		}
	}

	/// <summary>
	/// There is no Awake here, so the instance is set only when this is called.
	/// </summary>
	public void InitInstance()
	{
		instance = this ;
	}

	public void SceneStart()
	{
		explane.text = string.Empty ;
		explaneShadow.text = string.Empty ;
	}

	bool initPrefab ;

	void InitPrefab()
	{
		if( initPrefab == false )
		{
			title= base.transform.FindChild("Title").GetComponent<UILabel>();
			explane= base.transform.FindChild("Explain").GetComponent<TextMesh>();
			explaneShadow= base.transform.FindChild("Explain/Shadow").GetComponent<TextMesh>();
			
			SceneStart(); 
			
			initPrefab = true ;
		}
		
	}	

	public float animationSpeed = 0.6f ;

	public void SetTitle(string title, string explane, float _animationSpeed, System.Action cbdisable = null)
	{
		InitPrefab();

		StagePropertie.RegisteUnload(this,false) ;

		this.title.text = title ;
		this.explane.text = explane ;
		this.explaneShadow.text = explane ;
		
		cbDisable = cbdisable ;

		animationSpeed = _animationSpeed ;

		GetComponent<Animation>()[ GetComponent<Animation>().clip.name].speed = animationSpeed ;
		
		// Playing time is length divided by speed: a 1.2 second clip at speed 0.6 lasts 2 seconds.
		float animationLength = GetComponent<Animation>()[ GetComponent<Animation>().clip.name].length / GetComponent<Animation>()[ GetComponent<Animation>().clip.name].speed ;
		
		GetComponent<Animation>().Play();
		
		StartCoroutine(DelayedDisable(animationLength));
	}

	IEnumerator DelayedDisable(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		gameObject.SetActive(false);

		// The callback runs after deactivation and is cleared so it cannot fire twice.
		if( cbDisable != null)
		{
			cbDisable() ;
			cbDisable = null ;
		}
	}

}
